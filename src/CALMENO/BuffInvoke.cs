/*
 * Three values, eHeroBuff = 0, eMonsterDebuff = 1 and eHeroImmune = 2, above eNone = -1.
 */
using UnityEngine;

namespace CALMENO
{
    public enum BuffInvoke
    {
        eNone = -1,
        eHeroBuff,
        eMonsterDebuff,
        eHeroImmune
    }
}
