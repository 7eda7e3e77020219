using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A pack of the rebirth store, bought with maseog (nCost); listDetail holds its items.
    /// </summary>
    public class RebirthStorePackData
    {
        public ValueKey eKey;
        public string strName;
        public RebirthStoreCategory eCategory;
        public List<ValueKey> listDetail = new List<ValueKey>();
        public int nCost;
        public int nNeedOpen;
        public int nTotalCnt;
        public bool bNew;
        public string strIcon;
        public Sprite icon;
    }
}
