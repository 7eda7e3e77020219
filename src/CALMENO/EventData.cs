/*
 * Read by BData keyed by eKey. Rows with bStart make up BData.listEventStart, bLock keeps a row
 * out of the base unlock list, and sprite is set at load from strSprite. Every array starts empty,
 * so a row that leaves one out gives a zero-length array rather than null.
 */
using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// An event: its terms and up to three choices, each with commands ("Name,value"), terms and next events (success, fail).
    /// </summary>
    public class EventData
    {
        public EventKey eKey;
        public string strName;
        public string strDesc;
        public bool bStart;
        public bool bRepeat;
        public bool bLock;
        public EventTerms[] arrTerms = new EventTerms[0];
        public string[] arrTermsValue = new string[0];
        public string strDist01;
        public string strDist02;
        public string strDist03;
        public string[] arrCmd01 = new string[0];
        public string[] arrCmd02 = new string[0];
        public string[] arrCmd03 = new string[0];
        public EventKey[] arrNextKey01 = new EventKey[0];
        public EventKey[] arrNextKey02 = new EventKey[0];
        public EventKey[] arrNextKey03 = new EventKey[0];
        public EventTerms[] arrCmdTerms01 = new EventTerms[0];
        public EventTerms[] arrCmdTerms02 = new EventTerms[0];
        public EventTerms[] arrCmdTerms03 = new EventTerms[0];
        public string[] arrCmdTermsValue01 = new string[0];
        public string[] arrCmdTermsValue02 = new string[0];
        public string[] arrCmdTermsValue03 = new string[0];
        public string strSprite;
        public Sprite sprite;
    }
}
