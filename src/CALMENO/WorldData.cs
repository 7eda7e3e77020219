using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A world rule of a day. nChance weighs the draw; bLock: drawn only once unlocked.
    /// </summary>
    public class WorldData
    {
        public WorldKey eKey;
        public string strName;
        public string strDesc;
        public bool bLock;
        public BuffKey eBuff = BuffKey.eNone;
        public float fValue;
        public int nChance;
        public string strIcon;
        public Sprite icon;
    }
}
