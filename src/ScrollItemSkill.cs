using UnityEngine;

/// <summary>
/// A skill row of the defence page's skill change and skill removal lists (listSkillCngItem,
/// listSeleCngItem, listSeleRemoveItem). The page only pools and clones these rows.
/// </summary>
public class ScrollItemSkill : MonoBehaviour
{
}
