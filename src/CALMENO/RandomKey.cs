/*
 * Numbers random keys from eNone at 0 to eComposeMW at 24 in declaration order.
 */
namespace CALMENO
{
    public enum RandomKey
    {
        /// <summary>
        /// Unlike the other key enums here, eNone is 0 rather than -1, so default(RandomKey) is
        /// eNone.
        /// </summary>
        eNone,
        eBattleRewardRelicOne,
        eBattleRewardBossRelic,
        eMonComposeSkill,
        eRebirthStoreUnlock,
        eMonSpecialModiSkill,
        eGameOverUnlockCard,
        eBattleReward,
        eActionStoreEgg,
        eActionStoreBuildPack,
        eTreasure,
        eHeroUpgrade,
        eDecadence,
        eChangeSkill,
        eSpecialBattleGoddess,
        eGeneralBattleGoddess,
        eReadBook,
        eMonLvUpFromStore,
        eActionStoreEquip,
        eWorld,
        eSetHeroUpgradeCard,
        eComposeUnit,
        eEventGetRandomRelic,
        eSetActionCard,
        eComposeMW
    }
}
