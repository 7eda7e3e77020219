using UnityEngine;

/// <summary>
/// Base of the popups that UIMgr.AddPage opens above the scene's page. A popup closes through
/// UIMgr.RemoveTop, and answers Escape only while it is UIMgr.focused.
/// </summary>
public class UIPage : MonoBehaviour
{
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }
}
