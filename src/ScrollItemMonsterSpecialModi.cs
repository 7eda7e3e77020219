using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A special monster recipe: the monster it makes (itemMain) and one slot per material monster.
/// As the defence page's crafting panel (itemSpecialMonsterModi) the slots take the monsters the
/// player picks; in the recipe list they show which materials the player owns, and a click names
/// the recipe.
/// </summary>
public class ScrollItemMonsterSpecialModi : MonoBehaviour
{
    public Text txtName;
    public ScrollItemMonsterSpecialModiItem itemMain;
    public List<ScrollItemMonsterSpecialModiItem> listMaterialItem;
    public Button btn;

    UnitData data;
    RectTransform rtToolTip;

    ScrollItemMonsterSpecialModiItem GetMaterialItem(int nIdx)
    {
        if (nIdx < listMaterialItem.Count)
        {
            return listMaterialItem[nIdx];
        }
        GameObject obj = Instantiate(listMaterialItem[0].gameObject);
        obj.transform.SetParent(listMaterialItem[0].transform.parent, false);
        obj.transform.localScale = Vector2.one;
        ScrollItemMonsterSpecialModiItem item = obj.GetComponent<ScrollItemMonsterSpecialModiItem>();
        listMaterialItem.Add(item);
        return item;
    }

    public void InitItem(UnitData _data, RectTransform _rtToolTip)
    {
        data = _data;
        rtToolTip = _rtToolTip;
        bool bSetting = pageDefence.obj != null && pageDefence.obj.itemSpecialMonsterModi == this;
        List<PlayerMonsterData> listHave = GC.GetPlayerMonsterList(true);

        txtName.text = data.strName;
        itemMain.InitItem(this, data.sID, rtToolTip, true, false, false, null, !bSetting);

        for (int i = 0; i < listMaterialItem.Count; i++)
        {
            listMaterialItem[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < data.listRecipe.Count; i++)
        {
            short sID = data.listRecipe[i];
            bool bHave = listHave.Exists(x => x.sID == sID);
            ScrollItemMonsterSpecialModiItem item = GetMaterialItem(i);
            item.InitItem(this, sID, rtToolTip, bHave, false, bSetting);
            if (!bSetting)
            {
                item.InitHave(bHave);
            }
        }

        // While crafting, slot clicks empty the slot and must not reach this item.
        btn.enabled = !bSetting;
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        string strMaterial = string.Empty;
        for (int i = 0; i < data.listRecipe.Count; i++)
        {
            strMaterial += (i > 0 ? " + " : string.Empty) + BData.GetUnit(data.listRecipe[i]).strName;
        }
        GC.SetSimpleTooltip(data.strName, strMaterial, itemMain.rt, rtToolTip);
        pageDefence.obj.SetSelectItem(ItemType.ePlayerMonster, new PlayerMonsterData { sID = data.sID }, false);
    }
}
