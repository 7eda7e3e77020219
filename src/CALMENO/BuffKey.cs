/*
 * Lists buff keys from eAttack = 0 to eSpore = 59, with eNone = -1 below them and eMax after them.
 */
using UnityEngine;

namespace CALMENO
{
    public enum BuffKey
    {        
        eNone = -1,        
        eAttack,
		eDefence,
		eHP,
		eArmor,
		eRage,
		eBurn,
		eBerserk,
		eVamp,
		eHaste,
		eSlow,
		eFocus,
		eConfuse,
		eStun,
		eVulnerable,
		eBlock,
		eWeak,
		eFeeble,
		eShield,
		eEvade,
		eRegen,
		eShock,
		ePoison,
		eImmune,
		eFear,
		eEntangle,
		eCorpsebomb,
		eCharm,
		eTrapevade,
		eTaunt,
		eBlind,
		eThorns,
		eDispel,
		eHardSkin,
		eUndead,
		eAbsorb,
		eDaze,
		eSeed,
		eHide,
		eCurse,
		eRemove,
		eRecharge,
		eObey,
		eBetray,
		eFrostbite,
		eElastic,
		eMirror,
		eUnforgiving,
		eBloodlust,
		eHate,
		eCorrupt,
		eLivingBomb,
		eRebound,
		eImmortalRage,
		eLeakage,
		eStiff,
		eSwift,
		eOverweight,
		ePeace,
		eCoagulate,
		eSpore,
		/// <summary>
		/// eMax is 60, the count of keys from eAttack through eSpore. That holds only while new
		/// keys go before it, since each one placed before it raises eMax by one.
		/// </summary>
		eMax
    }
}
