namespace CALMENO
{
    /// <summary>
    /// There is no eNone, so eActionCard (0) is the default. pageDefence.nowTutorialKind is never
    /// assigned, so the tutorial button (ClickTutorialButton) always opens this first one.
    /// </summary>
    public enum TutorialKinds
    {
        eActionCard,
        eDungeon,
        eBattleReward,
        eMonsterSet,
        eBattle,
        eDungeonSet,
        eRoomSpecialModiList,
        eRoomSpecialModi,
        eMonsterSpeicalModiList,
        eMonsterSpeicalModi,
        eCorruptedHero,
        eBattleMode
    }
}
