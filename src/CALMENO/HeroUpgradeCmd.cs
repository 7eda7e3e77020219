/*
 * Nineteen commands, eUpgHeroGiveStat = 0 through eUpgMWHPRedByPower = 18, with eNone = -1 below
 * them.
 */
using UnityEngine;

namespace CALMENO
{
    public enum HeroUpgradeCmd
    {
        eNone = -1,
        eUpgHeroGiveStat,
        eUpgHeroGiveBuff,
        eUpgHeroBuffByHP,
        eUpgHeroBuffByDay,
        eUpgHeroStatus,
        eUpgHeroImmune,
        eUpgMonGiveBuff,
        eUpgMonBuffByHP,
        eUpgHeroTrapIgnore,
        eUpgMonActiveSpdRed,
        eUpgHeroActiveSpdInc,
        eUpgMonAttackMiss,
        eUpgInstallShrine,
        eUpgRemoveRoom,
        eUpgPowerCostInc,
        eUpgRemoveMon,
        eUpgHalfSoulGold,
        eUpgRemoveSoulGold,
        /// <summary>
        /// C# allows the comma after this last member, and it adds no value.
        /// </summary>
        eUpgMWHPRedByPower,
    }
}
