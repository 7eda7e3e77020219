using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A row of the relics table. bLoop: it can be offered again once taken.
    /// </summary>
    public class RelicData
    {
        public RelicKey eKey;
        public string strName;
        public string strDesc;
        public byte byGrade;
        public bool bEvent;
        public bool bLock;
        public bool bLoop;
        public float fValue01;
        public float fValue02;
        public float fV1Lv;
        public string strSprite;
        public Sprite sprite;
    }
}
