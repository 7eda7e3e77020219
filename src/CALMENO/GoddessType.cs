/*
 * Lists 82 goddess types, eGoddessGiant = 0 through eGoddessMonFear = 81. Unlike most enums here
 * it has no eNone, so default(GoddessType) reads as eGoddessGiant and no value stands apart as a
 * sentinel. Every member takes its number from its position, so inserting one renumbers all that
 * follow.
 */
using UnityEngine;

namespace CALMENO
{
    public enum GoddessType
    {
        eGoddessGiant,
        eGoddessRage,
        eGoddessBlock,
        eGoddessSpeed,
        eGoddessTrap,
        eGoddessBomb,
        eGoddessEvade,
        eGoddessImmune,
        eGoddessShield,
        eGoddessRegen,
        eGoddessConfuse,
        eGoddessPoison,
        eGoddessAbsorb,
        eGoddessUndead,
        eGoddessAttack,
        eGoddessSealEntrance,
        eGoddessReflect,
        eGoddessWeakOnDead,
        eGoddessVulnerableOnDead,
        eGoddessNoSkill,
        eGoddessDeepPoison,
        eGoddessLimitTrap,
        eGoddessPenetrate,
        eGoddessNoHeal,
        eGoddessPowerCostInc,
        eGoddessPowerCostHP,
        /// <summary>
        /// Starts a run of thirteen Mon...To... members, from eGoddessMonUndeadToCorrupt = 26 to
        /// eGoddessMonHateToCorrupt = 38.
        /// </summary>
        eGoddessMonUndeadToCorrupt,
        eGoddessMonShieldToCorrupt,
        eGoddessMonHasteToSlow,
        eGoddessMonFocusToWeak,
        eGoddessMonBlockToVulnerable,
        eGoddessMonArmorToShock,
        eGoddessMonRegenToPoison,
        eGoddessMonEvadeToCorrupt,
        eGoddessMonImmuneToCurse,
        eGoddessMonThornsToCorpsebomb,
        eGoddessMonAbsorbToCorrupt,
        eGoddessMonMirrorToBetray,
        eGoddessMonHateToCorrupt,
        eGoddessMonBerserkAddDmg,
        /// <summary>
        /// Starts a run of fifteen Hero...To... members, from eGoddessHeroBurnToRegen = 40 to
        /// eGoddessHeroCorruptToHate = 54.
        /// </summary>
        eGoddessHeroBurnToRegen,
        eGoddessHeroStunToHate,
        eGoddessHeroPoisonToRegen,
        eGoddessHeroShockToArmor,
        eGoddessHeroWeakToFocus,
        eGoddessHeroConfuseToFocus,
        eGoddessHeroVulnerableToblock,
        eGoddessHeroFearToImmune,
        eGoddessHeroCorpsebombToRegen,
        eGoddessHeroCharmToHaste,
        eGoddessHeroBlindToFocus,
        eGoddessHeroCurseToImmune,
        eGoddessHeroBetrayToHate,
        eGoddessHeroFrostbiteToHate,
        eGoddessHeroCorruptToHate,
        eGoddessHeroObeyAddDmg,
        eGoddessHeroDmgToRage,
        eGoddessHeroDmgToArmor,
        eGoddessMonBloodlustVamp,
        eGoddessMonUnforgivingRage,
        eGoddessHeroDieUndead,
        eGoddessHeroMirror,
        eGoddessHeroSwift,
        eGoddessHeroElastic,
        eGoddessHeroHaste,
        eGoddessHeroFocus,
        eGoddessStiffOnMWRoom,
        eGoddessHateOnAttack,
        eGoddessMonOverweight,
        eGoddessHeroDieSwift,
        eGoddessHeroHide,
        eGoddessAllAttackSingle,
        eGoddessStiffToSwift,
        eGoddessMonBetray,
        eGoddessMonCurse,
        eGoddessHeroAttackCount,
        eGoddessHeroDieManaDestroy,
        eGoddessMonStunOnHeroDead,
        eGoddessMonStiffOnHeroDead,
        eGoddessHeroAttackSpeed,
        eGoddessManaRegenAmount,
        /// <summary>
        /// Last type, 81.
        /// </summary>
        eGoddessMonFear
    }
}
