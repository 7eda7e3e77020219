using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A row of the rebirth store: fValue is the effect per purchase, strValue the key it unlocks.
    /// </summary>
    public class RebirthStoreData
    {
        public ValueKey eKey;
        public string strName;
        public string strDesc;
        public RebirthStoreCategory eCategory;
        public RebirthStoreCategory eSubCategory;
        public float fValue;
        public string strValue;
        public int nMax;
        public string strIcon;
        public Sprite icon;
    }
}
