/*
 * Numbers the hero upgrade keys from 0 upward, with eNone at -1 marking no key. Most upgrades come
 * as runs of three tiers with consecutive values, so tier k of a run beginning at value s is s + k
 * - 1. Members without a tier number sit singly between or after the runs.
 */
namespace CALMENO
{
    public enum HeroUpgradeKey
    {
        eNone = -1,
        /// <summary>
        /// eNone takes -1 explicitly, so this first member is 0 and every later member counts up by
        /// one. Inserting a member anywhere shifts the value of every member after it.
        /// </summary>
        eHUHeroArmorByHP1,
        eHUHeroArmorByHP2,
        eHUHeroArmorByHP3,
        eHUHeroRageByDays1,
        eHUHeroRageByDays2,
        eHUHeroRageByDays3,
        eHUMonBurnByHP1,
        eHUMonBurnByHP2,
        eHUMonBurnByHP3,
        /// <summary>
        /// eHUHeroBerserk (9) has no tiers, so the runs after it start at 10, 13, 16 and so on
        /// rather than keeping the stride of three from 0; for example eHUHeroHaste2 is 13 + 1 =
        /// 14.
        /// </summary>
        eHUHeroBerserk,
        eHUHeroVampByHP1,
        eHUHeroVampByHP2,
        eHUHeroVampByHP3,
        eHUHeroHaste1,
        eHUHeroHaste2,
        eHUHeroHaste3,
        eHUMonSlow1,
        eHUMonSlow2,
        eHUMonSlow3,
        eHUHeroFocus1,
        eHUHeroFocus2,
        eHUHeroFocus3,
        eHUMonConfuse1,
        eHUMonConfuse2,
        eHUMonConfuse3,
        eHUMonStun1,
        eHUMonStun2,
        eHUMonStun3,
        eHUMonVulnerable1,
        eHUMonVulnerable2,
        eHUMonVulnerable3,
        eHUHeroBlock1,
        eHUHeroBlock2,
        eHUHeroBlock3,
        eHUMonWeak1,
        eHUMonWeak2,
        eHUMonWeak3,
        eHUMonFeeble1,
        eHUMonFeeble2,
        eHUMonFeeble3,
        /// <summary>
        /// Block tiers 4 to 6 take 40 to 42, apart from tiers 1 to 3 at 31 to 33, so the six Block
        /// keys do not form one consecutive range.
        /// </summary>
        eHUHeroBlock4,
        eHUHeroBlock5,
        eHUHeroBlock6,
        eHUHeroEvade1,
        eHUHeroEvade2,
        eHUHeroEvade3,
        eHUHeroRegenByHP1,
        eHUHeroRegenByHP2,
        eHUHeroRegenByHP3,
        eHUMonShockByHPMax1,
        eHUMonShockByHPMax2,
        eHUMonShockByHPMax3,
        eHUMonPoisonHPMax1,
        eHUMonPoisonHPMax2,
        eHUMonPoisonHPMax3,
        eHUHeroImmune1,
        eHUHeroImmune2,
        eHUHeroImmune3,
        eHUMonFear1,
        eHUMonFear2,
        eHUMonFear3,
        eHUMonCharm1,
        eHUMonCharm2,
        eHUMonCharm3,
        eHUHeroTrapevade1,
        eHUHeroTrapevade2,
        eHUHeroTrapevade3,
        eHUMonBlind1,
        eHUMonBlind2,
        eHUMonBlind3,
        eHUHeroThornsByHP1,
        eHUHeroThornsByHP2,
        eHUHeroThornsByHP3,
        eHUHeroUndead1,
        eHUHeroUndead2,
        eHUHeroUndead3,
        eHUHeroAbsorb1,
        eHUHeroAbsorb2,
        eHUHeroAbsorb3,
        /// <summary>
        /// The fourteen immunity keys from eHUHeroBurnImm to eHUHeroDazeImm occupy 79 to 92 in a
        /// row.
        /// </summary>
        eHUHeroBurnImm,
        eHUHeroSlowImm,
        eHUHeroConfuseImm,
        eHUHeroStunImm,
        eHUHeroVulnerableImm,
        eHUHeroWeakImm,
        eHUHeroShockImm,
        eHUHeroPoisonImm,
        eHUHeroFearImm,
        eHUHeroEntangleImm,
        eHUHeroCorpsebombImm,
        eHUHeroCharmImm,
        eHUHeroBlindImm,
        eHUHeroDazeImm,
        eHUHeroTrapIgnore,
        eHUMonActionSpdRed1,
        eHUMonActionSpdRed2,
        eHUHeroActionSpdInc1,
        eHUHeroActionSpdInc2,
        eHUMonAttackMiss,
        eHUInstallShrine,
        eHURemoveRoom,
        eHUPowerCostInc,
        eHURemoveMonster,
        eHUHalfSoulGold,
        eHURemoveSoulGold,
        eHUReduceMWHP,
        eHUHeroHPUp1,
        eHUHeroHPUp2,
        eHUHeroHPUp3,
        eHUHeroAtkUp1,
        eHUHeroAtkUp2,
        eHUHeroAtkUp3,
        eHUHeroDamageDown1,
        eHUHeroDamageDown2,
        eHUHeroDamageDown3
    }
}
