/*
 * Five elements, eDark = 0 through eNature = 4, with eNone = -1 below them.
 */
using UnityEngine;

namespace CALMENO
{
    public enum Element
    {
        eNone = -1,
        eDark,
        eLight,
        eFire,
        eWater,
        eNature
    }
}
