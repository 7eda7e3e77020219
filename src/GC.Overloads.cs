using CALMENO;
using UnityEngine;

public partial class GC : MonoBehaviour
{
    /// <summary>
    /// A roll in 0..1 inclusive, as GetRandom(0f, 1f).
    /// </summary>
    public static float GetRandom()
    {
        return GetRandom(0f, 1f);
    }

    /// <summary>
    /// The challenge description with every section shown: restrictions, clear condition and rewards.
    /// </summary>
    public static string GetChallengeBattleDesc(ChallengeBattleKey eKey, int nDiff)
    {
        return GetChallengeBattleDesc(eKey, nDiff, true, true, true);
    }
}
