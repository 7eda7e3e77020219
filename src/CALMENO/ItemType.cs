/*
 * Numbers item kinds from eHero at 0 to eSkill at 28, with eNone at -1; values follow declaration
 * order, so kinds added at the end keep the existing numbers.
 */
namespace CALMENO
{
    public enum ItemType
    {
        eNone = -1,
        eHero,
        eMW,
        eEtc,
        eRoom,
        eUnit,
        eRelic,
        eRareRelic,
        eEgg,
        eUID,
        ePlayerMonster,
        eGold,
        eLevelUp,
        eEquipment,
        eStoreItem,
        eBattleReward,
        eRelicOne,
        eRareRelics,
        eMaseog,
        eRebirthStoreItem,
        eSkin,
        eMWWake,
        eBook,
        eSoul,
        ePrisoner,
        ePlayerPrisoner,
        eMWBeyond,
        eQuest,
        eEvent,
        eSkill
    }
}
