namespace CALMENO
{
    /// <summary>
    /// eNone is -1, so the shop sections run 0 (eAbility) to 19 (eUp). Append new sections only.
    /// </summary>
    public enum RebirthStoreCategory
    {
        eNone = -1,
        eAbility,
        eFunction,
        ePack,
        eUnlock,
        eUnlockMW,
        eUnlockUnit,
        eUnlockRoom,
        eUnlockRelic,
        eUnlockSkill,
        eUnlockEquip,
        eUnlockEvent,
        eUnlockWorld,
        eMaseog,
        eForbidden,
        eWakeMW,
        eUnlockSkin,
        eSkinPack,
        eUnlockTorture,
        ePublic,
        eUp
    }
}
