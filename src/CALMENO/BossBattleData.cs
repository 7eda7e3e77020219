using System.Collections.Generic;

namespace CALMENO
{
    /// <summary>
    /// A boss battle: the boss, its minions and its goddesses.
    /// </summary>
    public class BossBattleData
    {
        public int nIdx;
        public short sBossID;
        public List<short> listMinionSID = new List<short>();
        public List<GoddessType> listGoddess = new List<GoddessType>();
        public long uScore;
    }
}
