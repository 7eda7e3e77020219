using UnityEngine;

/// <summary>
/// A row of the defence page's battle reward list (listBattleRewardItem). The page only pools and
/// clones these rows.
/// </summary>
public class ScrollItemBattleReward : MonoBehaviour
{
}
