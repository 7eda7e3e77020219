/*
 * Lists 60 keys, from eTSPreventBetrayReduce = 0 to eTSMWAtk = 59, with eNone = -1 below them.
 * Only eNone has an explicit value. Every other member's number is its position counted from zero
 * after eNone, so adding or moving a member anywhere but the end renumbers every member after it.
 */
using UnityEngine;

namespace CALMENO
{
    public enum BeyondTSKey
    {
        eNone = -1,
        /// <summary>
        /// First real key. It is 0 because it directly follows eNone = -1.
        /// </summary>
        eTSPreventBetrayReduce,
        eTSAddDmgCharm,
        eTSObeyEfficiency,
        eTSAddDmgObey,
        eTSCharmIgnoreImmune,
        eTSCharmOnDamaged,
        eTSVampDealDmg,
        eTSVampMakeArmor,
        eTSPreventVampReduce,
        eTSBloodlustMakeRage,
        eTSVampOverHealMakeRegen,
        eTSVampAbsorbDmg,
        eTSUndeadHeal,
        eTSUndeadMakeShield,
        eTSCorpsebombActivatedOnDamaged,
        eTSImmortalRageEfficiency,
        eTSCorpsebombWideRange,
        eTSCorpsebombEfficiency,
        eTSMoreRage,
        eTSUnforgivingReduceTakeDmg,
        eTSPreventRageReduce,
        eTSUnforgivingOnAttack,
        eTSReduceEnemyRageEfficiency,
        eTSRageEfficiency,
        eTSBurnReduceArmor,
        eTSReduceEnemyHealAmount,
        eTSIgnoreEnemyEvade,
        eTSReduceEnemyHasteEfficiency,
        eTSReduceSlowEfficiency,
        eTSBurnAddDmgOnDealDmg,
        eTSSeedAddSeed,
        eTSStartSeed,
        eTSRegenAddDmg,
        eTSAddDmgToArmor,
        eTSRegenRemoveDebuff,
        eTSIncHealAmount,
        eTSFrostbiteEfficiency,
        eTSDazeEfficiency,
        eTSSlowReduceMoveSpd,
        eTSDazeMakeMissOnAttack,
        eTSTrapMakeFrostbite,
        eTSTrapMakeSlow,
        eTSAddRechargeOnDamaged,
        eTSShockAddDmgToArmor,
        eTSShockAddStiff,
        eTSLeakageAddStiff,
        eTSAddDmgToStun,
        eTSShockEfficiency,
        eTSPreventPoisonReduce,
        eTSPoisonEfficiency,
        eTSPoisonTrapPowerUp,
        eTSRageAddPoison,
        eTSAddDmgToStiff,
        eTSReduceEnemyPoisonEfficiency,
        eTSManaRegen,
        eTSTrapDamage,
        eTSMonsterASP,
        eTSMoreGold,
        eTSMoreSoul,
        /// <summary>
        /// Last key, 59. A key appended after it becomes 60 and leaves every existing number
        /// unchanged.
        /// </summary>
        eTSMWAtk
    }
}
