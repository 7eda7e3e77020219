using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

// The members of the player's state that are worked out through GC, BData's tables or SortMgr.
// Internal, so that LitJson (which writes public properties) leaves them out of the save.
namespace CALMENO
{
    public partial class PlayerMonsterData
    {
        /// <summary>
        /// Progress to the next level, 0 to 1.
        /// </summary>
        internal float fNewExpRate
        {
            get
            {
                long nNeed = GC.CalcNeedExpMonster(nLevel, byGrade);
                return nNeed > 0 ? (float)nNewExp / nNeed : 0f;
            }
        }

        /// <summary>
        /// The first upgrade sets bUpgrade; later ones raise nUpgrade up to GC.nMonUpgradableCount.
        /// </summary>
        internal bool isUpgradable { get { return !bUpgrade || nUpgrade < GC.nMonUpgradableCount; } }
    }

    /// <summary>
    /// The room's values follow from its level and upgrades; an upgraded room counts two levels
    /// higher, as GC.GetRoomDesc shows it.
    /// </summary>
    public partial class PlayerAreaData
    {
        int nCalcLv { get { return nLevel + (bRoomUpgrade ? 2 : 0); } }

        internal ObscuredFloat fValue1 { get { return GC.GetRoomValue1(eRoomID, nCalcLv, nUpgrade); } }
        internal ObscuredFloat fValue2 { get { return GC.GetRoomValue2(eRoomID, nCalcLv); } }
        internal float fDamage { get { return GC.GetRoomDamage(eRoomID, nCalcLv, nUpgrade); } }
        internal BuffKey[] arrBuffKey { get { return GC.GetRoomBuffKey(eRoomID, nCalcLv); } }
        internal int[] arrBuffValue { get { return GC.GetRoomBuffValue(eRoomID, nCalcLv, nUpgrade); } }

        /// <summary>
        /// Progress to the next level, 0 to 1; 0 for an empty area or a room that never levels.
        /// </summary>
        internal float fNewExpRate
        {
            get
            {
                if (eRoomID == RoomKey.eNone) return 0f;
                long nNeed = GC.CalcNeedExpRoom(eRoomID, nLevel);
                return nNeed > 0 ? (float)nNewExp / nNeed : 0f;
            }
        }

        /// <summary>
        /// The first upgrade sets bRoomUpgrade; later ones raise nUpgrade of trap rooms only, up to
        /// GC.nRoomUpgradableCount.
        /// </summary>
        internal bool isUpgradable
        {
            get
            {
                if (!bRoomUpgrade) return true;
                return eRoomID != RoomKey.eNone && BData.GetRoom(eRoomID).bTrap && nUpgrade < GC.nRoomUpgradableCount;
            }
        }
    }

    public partial class PlayerBookData
    {
        /// <summary>
        /// The book is finished as many times as it can be (nMaxClear).
        /// </summary>
        internal bool isAllRead { get { return nReadClearCnt >= BData.GetBook(eKey).nMaxClear; } }
    }

    public partial class SaveOption
    {
        public Dictionary<string, SortMgr.SortType> dictSorting = new Dictionary<string, SortMgr.SortType>();
    }
}
