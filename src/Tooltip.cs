using UnityEngine;

/// <summary>
/// The single-box tooltip kept in GC.tooltip; the code only hides it when another view opens.
/// Card tooltips go through TooltipScroll.
/// </summary>
public class Tooltip : MonoBehaviour
{
}
