/*
 * Nine challenge battle keys, eMetronome = 0 through eFixedFate = 8, with eNone = -1 below them.
 */
using UnityEngine;

namespace CALMENO
{
    public enum ChallengeBattleKey
    {
        eNone = -1,
        eMetronome,
        eChoiceAB,
        eCareMawang,
        ePoorTenant,
        eBreakIllusion,
        eUnknownFate,
        eEarthquake,
        ePrimitiveBattle,
        eFixedFate
    }
}
