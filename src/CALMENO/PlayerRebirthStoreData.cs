using System.Collections.Generic;

namespace CALMENO
{
    /// <summary>
    /// A rebirth store pack bought nBuyCnt times, and how many of each item in it the player holds.
    /// </summary>
    public class PlayerRebirthStoreData
    {
        public ValueKey eKey = ValueKey.eNone;
        public int nBuyCnt;
        public Dictionary<ValueKey, int> dictDetail = new Dictionary<ValueKey, int>();
    }
}
