/*
 * Two battle modes, eNormal = 0 and eChallenge = 1, above eNone = -1.
 */
using UnityEngine;

namespace CALMENO
{
    public enum BattleMode
    {
        eNone = -1,
        eNormal,
        eChallenge
    }
}
