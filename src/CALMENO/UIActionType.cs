/*
 * Names the screens the defence page switches between. Values follow declaration order, so
 * inserting a member renumbers every member after it, including any stored or compared numbers.
 */
namespace CALMENO
{
    /// <summary>
    /// eNone (-1) means no sub-screen; the defence sub-screens take 0 (eStartOption) upward.
    /// </summary>
    public enum UIActionType
    {
        eNone = -1,
        eStartOption,
        eActionCardTree,
        eCardSelector,
        eActionEvent,
        eActionDealer,
        eDarkDealer,
        eDungeonSet,
        eMonsterSet,
        eBattle,
        eBattleResult,
        eEndBossBattle,
        eViewCardList,
        eCompareAndList,
        eRoomUpgrade,
        eRoomExchange,
        eRoomSpecialModi,
        eMonsterSpeicalModi,
        eMonsterCompose,
        eMonsterSale,
        eEquipmentSale,
        eFreeSelectItem,
        eShowDungeonInfo
    }
}
