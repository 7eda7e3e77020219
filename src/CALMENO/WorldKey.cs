namespace CALMENO
{
    /// <summary>
    /// eNone is -1 and the plain world eNormal is 0. Worlds are looked up by name and by their
    /// table row, not by number.
    /// </summary>
    public enum WorldKey
    {
        eNone = -1,
        eNormal,

        eBonusMonAtk,
        eBonusMonHP,
        eBonusMonSpd,
        eReduceHeroAtk,
        eReduceHeroHP,
        eReduceHeroSpd,
        eReduceUnitAtk,
        eReduceUnitHP,
        eReduceUnitSpd,
        eDoubleUnitRage,
        eMonsterDoubleRage,
        eMonsterDoubleRegen,
        eMonsterDoubleArmor,
        eHeroDoubleBurn,
        eHeroDoublePoison,
        eHeroDoubleCorpsebomb,
        eHeroDoubleShock,
        eManaRegenDouble,
        eTrapAlwaysMaxDmg,
        eGiantWorld,
        eLittleBattleHero,
        eManyBattleHero,
        eAllShrineSeal,

        eDoubleBattleGold,
        eZeroBattleGold,
        eDoubleGiveGold,
        eSaleGold,
        eZeroBattleEgg,
        eZeroBattleRoom,
        eMonExpDouble,
        eFacilityExpDouble,
        eDoubleReadBook,
        eFailReadBook,
        eMonsterDealerSale,
        eRoomDealerSale,
        eEquipDealerSale,
        eBlackmarketSale,
        eFortunetellerSale
    }
}
