namespace CALMENO
{
    /// <summary>
    /// eNone (-1) is an empty area and eDarkRoad, the demon lord's road, is 0. The code skips
    /// "(RoomKey)0" next to eNone where the dark road must not count as a built room (GC.cs
    /// eBeginRoom against GC.PrisonerScoreEventMsg "UI0111", GC.ChallengeAbsentEvent eNeedRoomCount, pageTitle succession), so eDarkRoad
    /// must stay first.
    /// </summary>
    public enum RoomKey
    {
        eNone = -1,
        eDarkRoad,
        eEntrance,
        eMWRoom,
        eBattle,

        eArena,
        eGiant,
        eDoubleGiant,
        eTripleGiant,
        eHugeRoom,
        eAbsolute,
        eSmashBattle,
        eHaste,
        eAmbush,
        eSolitude,
        eRevenge,
        eBloodShield,
        eSteelShield,
        eSwordShield,
        eIronWall,
        eBarrier,
        eProtect,

        eLounge,
        eOpertaion,
        eSpecialOperation,
        eBlacksmith,
        eFoundry,
        eHatchery,
        eCemetery,
        eGraveyard,
        eGarden,
        eTailwind,
        eFrostwind,
        eDarkVeil,
        eOverawe,

        eFlameBlossom,
        eThunderBlossom,
        ePoisonousWeed,
        eElectricLeakage,

        eAltar,
        eAltarUpg1,
        eAltarUpg2,
        eAltarUpg3,
        ePrison,
        ePrisonUpg1,
        ePrisonUpg2,
        ePrisonUpg3,
        ePrisonWork1,
        ePrisonWork2,
        ePrisonBattle1,
        ePrisonBattle2,
        ePrisonFear1,
        ePrisonFear2,

        eWorldSeedling,
        eWorldTree,
        eTreeofLife
    }
}
