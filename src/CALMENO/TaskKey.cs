namespace CALMENO
{
    /// <summary>
    /// eNone is -1 and eStart is 0. GC.SetActionTree makes the tree with new TaskKey[11,20] and
    /// fills only the cells it set to eNone; the cells it never writes stay eStart, which the
    /// minimap shows as an empty slot. So eStart must be 0 and eNone must not be.
    /// </summary>
    public enum TaskKey
    {
        eNone = -1,
        eStart,

        eGeneralBattle,
        eSpecialBattle,
        eBossBattle,
        eEvent,
        eDungeon,
        eDealer,
        eMonsterDealer,
        eRoomDealer,
        eEquipmentDealer,
        eDarkDealer,
        eAstrologer,
        eHeroUpgrade,

        eRest,
        eRoomUpgrade,
        eMonUpgrade,
        eReadBook,
        eTorture,
        eRoomExchange,
        eConsciousness,
        eDecadence,
        eSacrifice
    }
}
