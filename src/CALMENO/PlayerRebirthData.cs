using System.Collections.Generic;

namespace CALMENO
{
    /// <summary>
    /// A demon lord's record across runs: rebirth level and exp, beyond stats, last skin.
    /// </summary>
    public class PlayerRebirthData
    {
        public int nRebirthLv;
        public long nExp;
        public bool isBeyond;
        public UnitSkinKey eLastPlaySkin = UnitSkinKey.eNone;
        public Dictionary<BeyondTSKey, int> dictBeyondStat = new Dictionary<BeyondTSKey, int>();
    }
}
