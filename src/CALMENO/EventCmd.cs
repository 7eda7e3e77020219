/*
 * Lists event commands: 86 real ones, from eRandomGainMonster = 0 to eRemoveSpecificRoom = 85.
 * Only eLeave sets its number explicitly. eNext and eNone follow it as -2 and -1, and the count
 * from zero starts at eRandomGainMonster. Adding a member between eLeave and eRandomGainMonster
 * would shift eNone to 0 and push every real command up by one.
 */
using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// Three values sit below zero: eLeave = -3, eNext = -2 and eNone = -1. The real commands
    /// begin at eRandomGainMonster = 0.
    /// </summary>
    public enum EventCmd
    {
        /// <summary>
        /// eLeave runs nothing; it names the leave choice ("COMMAND_eLeave" in EventDistItem).
        /// </summary>
        eLeave = -3,
        eNext = -2,
        eNone = -1,
        eRandomGainMonster,
        eRandomGainTrap,
        eLoseHP,
        /// <summary>
        /// eLoseHPRate = 3 sits right after eLoseHP = 2. Several commands come as a plain member
        /// followed by a Rate member, so each such pair is numbered one apart.
        /// </summary>
        eLoseHPRate,
        eHealHP,
        eHealHPRate,
        eLoseMaxHP,
        eGainMaxHP,
        eHealMaxHP,
        eGainAtk,
        eGainDef,
        eLoseGold,
        eGainGold,
        eGainRelic,
        eGainSpecificRelic,
        eGainMonster,
        eGainMonsters,
        eGainSpecificMonster,
        eGainRareMonster,
        eGainRoom,
        eGainTrap,
        eGainSpecificRoom,
        eRandom,
        eRandomShrine,
        eShrine,
        eSealRoom,
        eChangeRoom,
        eChangeRandRoom,
        eDestroyRoom,
        eDestroyRandRoom,
        eUpgradeRoom,
        eUpgradeRandRoom,
        eChangeMonster,
        eChangeRandMonster,
        eDestroyMonster,
        eDestroyRandMonster,
        eUpgradeMonster,
        eUpgradeRandMonster,
        eUpgradeTrapAll,
        eUpgradeMonsterAll,
        eMWLevelUp,
        eDungeonExpand,
        eGainAmber,
        ePromoteMonster,
        eEquipAllMonster,
        eGainEquip,
        eGainRareEquip,
        eMonsterLevel,
        eMonsterHP,
        eMonsterHPRate,
        eMonsterATK,
        eMonsterATKRate,
        eMonsterDEF,
        eMonsterDEFRate,
        eTrapDamage,
        eTrapDamageRate,
        eDestroyRelic,
        eChooseFacility,
        eChooseMonster,
        eBuyRelic,
        eSlimeTicket,
        eSlimeHigh,
        eSlimeLow,
        eLoseSoul,
        eLoseSoulRate,
        eGainSoul,
        eGainSoulRate,
        eGainSpecificEquip,
        ePromoteRoom,
        eRemoveSpecialRelic,
        /// <summary>
        /// The 5 and 10 belong only to the names. eBuyPrisoner5 is 70 and eBuyPrisoner10 is 71.
        /// </summary>
        eBuyPrisoner5,
        eBuyPrisoner10,
        eGainMonsterRecipe,
        eGainRoomRecipe,
        eGainSpecificBook,
        eRemoveSpecificMonster,
        eGainMWEquipment,
        eAllRoomLevelDown,
        eRemovePrisoner,
        eRemoveSpecificPrisoner,
        eBuyDream,
        eGainGoldBuyDream,
        eAllTrapAdditiveEffectRate,
        eSelectPrisonerToFallenHero,
        eRemoveAllPrisoner,
        /// <summary>
        /// Last command, 85. Appending after it leaves every existing number as it is.
        /// </summary>
        eRemoveSpecificRoom
    }
}
