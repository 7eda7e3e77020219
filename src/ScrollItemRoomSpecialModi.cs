using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A special room recipe: the room it makes (itemMain) and one slot per material room. As the
/// defence page's crafting panel (itemSpecialModi) the slots take the built rooms the player taps
/// on the map; in the recipe list they show which material rooms the dungeon holds, and a click
/// names the recipe.
/// </summary>
public class ScrollItemRoomSpecialModi : MonoBehaviour
{
    public Text txtName;
    public ScrollItemRoomSpecialModiItem itemMain;
    public List<ScrollItemRoomSpecialModiItem> listMaterialItem;
    public Button btn;

    RoomData data;
    RectTransform rtToolTip;

    ScrollItemRoomSpecialModiItem GetMaterialItem(int nIdx)
    {
        if (nIdx < listMaterialItem.Count)
        {
            return listMaterialItem[nIdx];
        }
        GameObject obj = Instantiate(listMaterialItem[0].gameObject);
        obj.transform.SetParent(listMaterialItem[0].transform.parent, false);
        obj.transform.localScale = Vector2.one;
        ScrollItemRoomSpecialModiItem item = obj.GetComponent<ScrollItemRoomSpecialModiItem>();
        listMaterialItem.Add(item);
        return item;
    }

    public void InitItem(RoomData _data, RectTransform _rtToolTip)
    {
        data = _data;
        rtToolTip = _rtToolTip;
        bool bSetting = pageDefence.obj != null && pageDefence.obj.itemSpecialModi == this;

        txtName.text = data.strName;
        itemMain.InitItem(this, data.eRoomKey, rtToolTip, true, false);

        for (int i = 0; i < listMaterialItem.Count; i++)
        {
            listMaterialItem[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < data.listRecipe.Count; i++)
        {
            GetMaterialItem(i).InitItem(this, data.listRecipe[i], rtToolTip, GC.dictHaveRoom.ContainsKey(data.listRecipe[i]), bSetting);
        }

        btn.enabled = !bSetting;
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        string strMaterial = string.Empty;
        for (int i = 0; i < data.listRecipe.Count; i++)
        {
            strMaterial += (i > 0 ? " + " : string.Empty) + BData.GetRoom(data.listRecipe[i]).strName;
        }
        GC.SetSimpleTooltip(data.strName, strMaterial, itemMain.rt, rtToolTip);
        pageDefence.obj.SetSelectItem(ItemType.eRoom, new PlayerAreaData { eRoomID = data.eRoomKey }, false);
    }
}
