/*
 * Turns a short tap on the battle background into pageDefence.obj.OnClickBackground. The tap is
 * ignored if it lands over UI or moves more than 10 pixels on either axis. bDrag is cleared on
 * every press, so anything that sets it before release cancels the click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BattleBackground : MonoBehaviour
{
    public BoxCollider2D boxCollider;

    private Vector3 vTouchStartPos = Vector2.zero;

    public bool bDrag;

    public void OnMouseDown()
    {
        bDrag = false;
        vTouchStartPos = Input.mousePosition;
    }

    public void OnMouseUpAsButton()
    {
        if (bDrag) return;
        if (EventSystem.current.IsPointerOverGameObject(0))
        {
            return;
        }
        if (EventSystem.current.IsPointerOverGameObject(-1))
        {
            return;
        }
        if (Input.touchCount > 0)
        {
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                return;
            }
        }
        if (vTouchStartPos.x + 10f < Input.mousePosition.x || vTouchStartPos.x - 10f > Input.mousePosition.x)
        {
            return;
        }
        if (vTouchStartPos.y + 10f < Input.mousePosition.y || vTouchStartPos.y - 10f > Input.mousePosition.y)
        {
            return;
        }
        pageDefence.obj.OnClickBackground();
    }
}
