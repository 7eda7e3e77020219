/*
 * One monster slot in the special modification view. In setting mode it holds a selected unit;
 * otherwise it shows the monster's name. The short InitItem overload only resets state and
 * anchors. The full overload also draws the icon, the lock, already and have overlays, and the
 * grade stars, while InitHave recomputes the lock from the unlock lists. OnClick in setting mode
 * clears the selection and refreshes pageDefence's materials; otherwise it shows a tooltip and
 * forwards the click to the parent item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemMonsterSpecialModiItem : MonoBehaviour
{
    public Image imgMonster;
    [HideInInspector]
    public bool bLock;
    public short sUnitID;
    public Image imgLock;
    public Image imgHave;
    public Image imgAlready;
    public RectTransform rt;
    public Button btn;

    bool bSetting;
    [HideInInspector]
    public bool bHave;
    ScrollItemMonsterSpecialModi itemParent;

    RectTransform rtToolTip, rtPopup;

    long uUnitID;

    public Image imgGrade;

    public List<GameObject> listGradeStar;
    public Image img6Star;

    /// <summary>
    /// Selected unit id, where 0 means none. The setter also turns imgHave on whenever nothing is
    /// selected, so resetting to 0 brings that overlay back.
    /// </summary>
    public long uSelectID
    {
        get { return uUnitID; }
        set { uUnitID = value; imgHave.gameObject.SetActive(uUnitID == 0); }
    }

    public bool bPossible;
    public void InitItem(ScrollItemMonsterSpecialModi _itemParent, RectTransform _rtToolTip, bool bChk = false, bool _bLock = false, bool _bSetting = false, RectTransform _rtPopup = null)
    {
        bPossible = false;
        uSelectID = 0;

        bSetting = _bSetting;

        rtToolTip = _rtToolTip;
        rtPopup = _rtPopup;

        itemParent = _itemParent;

        imgAlready.gameObject.SetActive(false);
        imgLock.gameObject.SetActive(false);
    }
    public void InitHave(bool bChk, bool bMain = false)
    {
        var data = BData.GetUnit(sUnitID);

        // Monsters with recipes count as unlocked through listUnlockModiMonster, others through
        // listUnlockMonster. A unit missing from the matching list is locked.
        bLock = data.listRecipe.Count > 0 ? (BData.listUnlockModiMonster.Contains(data) ? false : true) : (BData.listUnlockMonster.Contains(data) ? false : true);
        if (bLock)
        {
            imgLock.gameObject.SetActive(bLock);
            imgHave.gameObject.SetActive(true);
        }
        else
        {
            // The already mark needs all four conditions: a recipe monster,
            // GC.CheckSpecialModiMonster true for it, bMain, and no pageTitle instance.
            if (BData.GetUnit(sUnitID).listRecipe.Count > 0 && GC.CheckSpecialModiMonster(sUnitID) && bMain && pageTitle.obj == null)
            {
                imgAlready.gameObject.SetActive(true);
                imgHave.gameObject.SetActive(true);
            }
            else
            {
                imgLock.gameObject.SetActive(false);

                imgHave.gameObject.SetActive(!bChk);
                // bPossible is assigned only on this branch. Locked or already-marked slots keep
                // their previous value, which is false after the short InitItem.
                bPossible = bChk;
            }
        }
    }
    public void InitItem(ScrollItemMonsterSpecialModi _itemParent, short sID, RectTransform _rtToolTip, bool bChk = false, bool _bLock = false, bool _bSetting = false, RectTransform _rtPopup = null, bool bMain=false)
    {
        uUnitID = 0;

        bSetting = _bSetting;

        // Setting the selection to 0 switches imgHave on; the branches below then decide its final
        // state.
        uSelectID = 0;

        sUnitID = sID;
        bLock = _bLock;
        bHave = bChk;

        rtToolTip = _rtToolTip;
        rtPopup = _rtPopup;

        itemParent = _itemParent;
        imgMonster.sprite = BData.GetUnit(sUnitID).imgIcon;
        // Insets the icon 10 units from each edge of its parent.
        imgMonster.rectTransform.offsetMax = new Vector2(-10f, -10f);
        imgMonster.rectTransform.offsetMin = new Vector2(10f, 10f);

        imgAlready.gameObject.SetActive(false);
        imgLock.gameObject.SetActive(false);

        if (_bLock)
        {
            imgLock.gameObject.SetActive(bLock);
            imgHave.gameObject.SetActive(true);
        }
        else
        {
            if (BData.GetUnit(sUnitID).listRecipe.Count > 0 && GC.CheckSpecialModiMonster(sUnitID) && bMain && pageTitle.obj == null)
            {
                imgAlready.gameObject.SetActive(true);
                imgHave.gameObject.SetActive(true);
            }
            else
            {
                imgLock.gameObject.SetActive(false);
                imgHave.gameObject.SetActive(!bChk);
            }
        }

        img6Star.gameObject.SetActive(false);

        // Below grade 5, stars with index 0 up to nGrade are shown, so grade 2 lights three stars.
        // Grade 5 hides every star and shows the single 6-star image instead.
        int nGrade = BData.GetUnit(sID).byGrade;
        if (nGrade < 5)
        {
            if(img6Star != null)
            {
                img6Star.gameObject.SetActive(false);
            }
            for (int i = 0; i < listGradeStar.Count; i++)
            {
                if (i <= nGrade)
                {
                    listGradeStar[i].gameObject.SetActive(true);
                }
                else
                {
                    listGradeStar[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if(nGrade == 5)
            {
                for (int i = 0; i < listGradeStar.Count; i++)
                {
                    listGradeStar[i].gameObject.SetActive(false);
                }
                img6Star.gameObject.SetActive(true);
            }
        }

        gameObject.SetActive(true);
    }
    public void OnClick()
    {
        // In setting mode a click only deselects the chosen unit; with nothing selected it does
        // nothing.
        if (bSetting)
        {
            if (uSelectID == 0)
            {
                return;
            }

            uSelectID = 0;

            if (pageDefence.obj != null)
            {
                pageDefence.obj.RefreshSpecialMonsterModiMaterial();
            }
        }
        else
        {
            GC.SetSimpleTooltip(BData.GetStrings("UI0012") + " : " +
                BData.GetUnit(sUnitID).strName,
                BData.GetUnit(sUnitID).bEvent ? BData.GetStrings("ui_get_recipe_possible_event") : string.Empty, rt, rtToolTip, false, rtPopup, 120f);
            // After the tooltip, the click goes to the parent item when its button exists and is
            // enabled.
            if (itemParent.btn != null && itemParent.btn.enabled)
            {
                itemParent.OnClick();
            }
        }
    }
}
