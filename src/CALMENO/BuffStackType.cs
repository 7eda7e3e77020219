/*
 * Three stacking kinds, eOneLast = 0, eStack = 1 and eMerge = 2. There is no eNone, so the default
 * value is eOneLast.
 */
using UnityEngine;

namespace CALMENO
{
    public enum BuffStackType
    {
        eOneLast,
        eStack,
        eMerge
    }
}
