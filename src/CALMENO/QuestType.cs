/*
 * Numbers quest types from eSurvivalDays at 0 to ePerfectGame at 51, with eNone at -1, in
 * declaration order.
 */
namespace CALMENO
{
    public enum QuestType
    {
        eNone = -1,
        eSurvivalDays,
        eSurvivalDaysDiff1,
        eSurvivalDaysDiff2,
        eSurvivalDaysDiff3,
        eSurvivalDaysDiff4,
        eSurvivalDaysDiff5,
        eSurvivalDaysDiff6,
        eSurvivalDaysDiff7,
        eSurvivalDaysDiff8,
        eSurvivalDaysDiff9,
        eSurvivalDaysDiff10,
        eLilithRebirthLv,
        eElizabethRebirthLv,
        eRebeccaRebirthLv,
        eEmmaRebirthLv,
        eTaniaRebirthLv,
        eFloriaRebirthLv,
        eMaryElleRebirthLv,
        eNoCultureSurvival,
        eNoDearlerSurvival,
        eSpecialModiRoomOneGame,
        eSpecialModiMonsterOneGame,
        eNoSpecialModiRoomSurvival,
        eMonsterBatch,
        eBuildTrap,
        eNoMWUpgradeSurvival,
        eNoBuildFunctionSurvival,
        eOneMonsterAccRage,
        eMWLv,
        /// <summary>
        /// Difficulty survival quests split into two runs: eSurvivalDaysDiff1 to 10 are 1 to 10,
        /// while 11 to 20 are 29 to 38. Difficulty n above 10 therefore maps to n + 18; for n = 15
        /// that gives 33.
        /// </summary>
        eSurvivalDaysDiff11,
        eSurvivalDaysDiff12,
        eSurvivalDaysDiff13,
        eSurvivalDaysDiff14,
        eSurvivalDaysDiff15,
        eSurvivalDaysDiff16,
        eSurvivalDaysDiff17,
        eSurvivalDaysDiff18,
        eSurvivalDaysDiff19,
        eSurvivalDaysDiff20,
        
        eSurvivalNoRest,
        /// <summary>
        /// The least-grade keys descend in grade while their values rise: grade 5 is 40 and grade 2
        /// is 43.
        /// </summary>
        eSurvivalLeastGradeMonster5,
        eSurvivalLeastGradeMonster4,
        eSurvivalLeastGradeMonster3,
        eSurvivalLeastGradeMonster2,
        eSurvivalNoTrap,
        eSurvivalNoEvent,
        eHighestDamage,
        eMaxDebuffCount,
        eSurvivalNoSpecial,
        eSurvivalNoMonster,
        eMaxGold,
        ePerfectGame
    }
}
