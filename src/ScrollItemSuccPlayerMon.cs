using CALMENO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A monster card of the title page's succession and container lists. State 1 marks a monster
/// chosen for succession, 2 one kept in the container, 0 neither.
/// </summary>
public class ScrollItemSuccPlayerMon : MonoBehaviour
{
    public ScrollItemCard itemCard;
    public Image imgSucc;
    public Image imgSave;

    [HideInInspector]
    public PlayerMonsterData data;

    public void InitItem(PlayerMonsterData _data, int nState)
    {
        data = _data;
        itemCard.InitUnitCard(CardCmd.eMonSucc, data);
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
        pageTitle.obj.SelectSuccMon(this);
    }
}
