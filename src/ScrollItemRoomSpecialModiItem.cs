using UnityEngine;
using UnityEngine.UI;
using CALMENO;

/// <summary>
/// Recipe slot showing a room icon; the room counterpart of ScrollItemMonsterSpecialModiItem.
/// While crafting, uSelectID is the area of the built room picked for the slot (0 for none).
/// </summary>
public class ScrollItemRoomSpecialModiItem : MonoBehaviour
{
    public Image imgRoom;
    public Image imgHave;
    public RectTransform rt;
    public Button btn;

    [HideInInspector]
    public RoomKey eRoomKey;

    bool bSetting;
    ScrollItemRoomSpecialModi itemParent;
    RectTransform rtToolTip;
    long uAreaID;

    /// <summary>
    /// The "have" overlay covers the slot exactly while it is empty.
    /// </summary>
    public long uSelectID
    {
        get { return uAreaID; }
        set { uAreaID = value; imgHave.gameObject.SetActive(uAreaID == 0); }
    }

    public void InitItem(ScrollItemRoomSpecialModi _itemParent, RoomKey eKey, RectTransform _rtToolTip, bool bHave, bool _bSetting)
    {
        itemParent = _itemParent;
        eRoomKey = eKey;
        rtToolTip = _rtToolTip;
        bSetting = _bSetting;

        imgRoom.sprite = BData.GetRoom(eKey).imgRoom;
        uSelectID = 0;
        // Outside crafting the overlay tells whether the dungeon holds such a room.
        if (!bSetting)
        {
            imgHave.gameObject.SetActive(!bHave);
        }
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        if (bSetting)
        {
            if (uSelectID == 0)
            {
                return;
            }
            uSelectID = 0;
            pageDefence.obj.RefreshSpecialModiMaterial();
        }
        else
        {
            GC.SetSimpleTooltip(BData.GetStrings("UI0065") + " : " + BData.GetRoom(eRoomKey).strName, string.Empty, rt, rtToolTip);
            if (itemParent.btn != null && itemParent.btn.enabled)
            {
                itemParent.OnClick();
            }
        }
    }
}
