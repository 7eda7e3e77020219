using CALMENO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A room card of the title page's succession and container lists. State 1 marks a room chosen for
/// succession, 2 one kept in the container, 0 neither.
/// </summary>
public class ScrollItemSuccPlayerRoom : MonoBehaviour
{
    public ScrollItemCard itemCard;
    public Image imgSucc;
    public Image imgSave;

    [HideInInspector]
    public PlayerAreaData data;

    public void InitItem(PlayerAreaData _data, int nState)
    {
        data = _data;
        itemCard.InitRoomCard(CardCmd.eRoomSucc, data);
        SetState(nState);
        gameObject.SetActive(true);
    }

    public void SetState(int nState)
    {
        imgSucc.gameObject.SetActive(nState == 1);
        imgSave.gameObject.SetActive(nState == 2);
    }

    public void OnClick()
    {
        pageTitle.obj.SelectSuccRoom(this);
    }
}
