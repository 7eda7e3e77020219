using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A row of the books table. nReadCnt reads finish it once; it can be finished nMaxClear times.
    /// </summary>
    public class BookData
    {
        public BookKey eKey;
        public string strName;
        public string strDesc;
        public int nVolume;
        public float fValue;
        public BookKey ePreRead = BookKey.eNone;
        public int nReadCnt = 1;
        public int nMaxClear = 1;
        public bool bLock;
        public BuffKey[] arrBuffKey = new BuffKey[0];
        public int[] arrBuffVal = new int[0];
        public string strIcon;
        public Sprite icon;
    }
}
