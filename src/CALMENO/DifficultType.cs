/*
 * Five levels, eNormal = 0 through eMyth = 4. With no eNone, a default value reads as eNormal.
 */
using UnityEngine;

namespace CALMENO
{
    public enum DifficultType
    {
        eNormal,
        eHard,
        eOrdeal,
        eLegend,
        eMyth
    }
}
