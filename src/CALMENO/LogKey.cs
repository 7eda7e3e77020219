/*
 * Numbers log keys in explicit bands: the first block starts at 10 and the second at 100, after
 * which values simply continue. As a result default(LogKey), which is 0, names no member.
 */
namespace CALMENO
{
    public enum LogKey
    {
        eAccGold = 10,
        eAccMonCnt,
        eMonNoDieAlive,
        eMonNoBatchDays,
        eChallengeEarthquakeRemoveRoom,

        eReBuildRoom = 100,
        eReCultureMon,
        eReCultureGirlMon,
        eReAllRoomInDungeon,
        eReAccMaseog,

        /// <summary>
        /// eDaysMaxDiff0 to eDaysMaxDiff10 take 105 to 115, while 11 to 20 take 127 to 136 and 21
        /// to 30 take 150 to 159. Difficulty n therefore maps to 105 + n, 116 + n or 129 + n
        /// depending on its band; for n = 12 that is 128.
        /// </summary>
        eDaysMaxDiff0,
        eDaysMaxDiff1,
        eDaysMaxDiff2,
        eDaysMaxDiff3,
        eDaysMaxDiff4,
        eDaysMaxDiff5,
        eDaysMaxDiff6,
        eDaysMaxDiff7,
        eDaysMaxDiff8,
        eDaysMaxDiff9,
        eDaysMaxDiff10,

        eNoCultureDays,
        eNoDealerDays,
        eNoSpecialModiRoomDays,
        eNoMWComposeDays,
        eNoBuildFunctionDays,

        eSpecialModiRoomOneGame,
        eSpecialModiMonOneGame,

        eMWLvMax,
        eBuildTrapCnt,
        eBatchMonsterCnt,

        eMonsterRage,
        eDaysMaxDiff11,
        eDaysMaxDiff12,
        eDaysMaxDiff13,
        eDaysMaxDiff14,
        eDaysMaxDiff15,
        eDaysMaxDiff16,
        eDaysMaxDiff17,
        eDaysMaxDiff18,
        eDaysMaxDiff19,
        eDaysMaxDiff20,
        eNoRestDays,

        eNoTrapDays,
        eBatchMonster4,
        eBatchMonster3,
        eBatchMonster2,
        eBatchMonster1,

        eNoEventDays,

        eOneAtkDamage,

        eNoSpecialBattleDays,

        eNoMonsterAddBatchDays,
        eMaxGold,
        eNoMWRoomEnter,
        eMaxHeroDebuff,
        eDaysMaxDiff21,
        eDaysMaxDiff22,
        eDaysMaxDiff23,
        eDaysMaxDiff24,
        eDaysMaxDiff25,
        eDaysMaxDiff26,
        eDaysMaxDiff27,
        eDaysMaxDiff28,
        eDaysMaxDiff29,
        eDaysMaxDiff30
    }
}
