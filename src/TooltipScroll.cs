using System;
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shared scrolling tooltip (GC.tooltipScroll): a column of TooltipItem rows placed beside the
/// element that opened it, under the top board given. InitTooltip reads the card tooltip strings:
/// "inherit@level and stats@SkillKeyX,SkillKeyY," for units, "inherit@level@description" for
/// rooms, "SkillKeyX,..." for skill lists and "PlayerEquipment'uID'" for a unit's equipment;
/// anything else is shown as it is. A tap anywhere closes it while ableToDisappear is set.
/// </summary>
public class TooltipScroll : MonoBehaviour
{
    public RectTransform rtBoard;
    public List<TooltipItem> listItem;

    [HideInInspector] public bool ableToDisappear = true;

    static readonly string strSkillKey = "SkillKey";
    static readonly string strEquipKey = "PlayerEquipment'";
    static readonly float fGap = 10f;

    TooltipItem nextItem
    {
        get
        {
            for (int i = 0; i < listItem.Count; i++)
            {
                if (!listItem[i].gameObject.activeSelf)
                {
                    return listItem[i];
                }
            }

            GameObject obj = Instantiate(listItem[0].gameObject);
            obj.transform.SetParent(listItem[0].transform.parent, false);
            obj.transform.localScale = Vector2.one;
            TooltipItem item = obj.GetComponent<TooltipItem>();
            listItem.Add(item);
            return item;
        }
    }

    void Update()
    {
        if (ableToDisappear && Input.GetMouseButtonDown(0))
        {
            gameObject.SetActive(false);
        }
    }

    public void InitTooltip(string str, RectTransform trParent, RectTransform rtTopParent, bool bRev = false, RectTransform rtPopup = null, float height = 0f)
    {
        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].gameObject.SetActive(false);
        }
        ableToDisappear = true;

        if (str.StartsWith(strEquipKey))
        {
            AddEquipment(str.Substring(strEquipKey.Length).TrimEnd('\''));
        }
        else if (str.Contains("@"))
        {
            string[] arrPart = str.Split('@');
            // The first part is the inherit flag; only a unit or room that can't be inherited says so.
            bool bInherit;
            if (bool.TryParse(arrPart[0], out bInherit) && !bInherit)
            {
                nextItem.InitTooltipItem(string.Empty, BData.GetStrings("ui_not_inherit"));
            }
            for (int i = 1; i < arrPart.Length; i++)
            {
                AddText(string.Empty, arrPart[i]);
            }
        }
        else
        {
            AddText(string.Empty, str);
        }

        SetPosition(trParent, rtTopParent, bRev, rtPopup, height, false, false);
    }

    /// <summary>
    /// Adds one titled row; GC calls it once per row after hiding the old ones.
    /// </summary>
    public void InitSimpleTootip(string strTitle, string strDesc, RectTransform trParent, RectTransform rtTopParent, bool bRev = false, RectTransform rtPopup = null, float height = 0f, bool bCenterBottom = false, bool bBottom = false)
    {
        nextItem.InitTooltipItem(strTitle, strDesc);
        SetPosition(trParent, rtTopParent, bRev, rtPopup, height, bCenterBottom, bBottom);
    }

    void AddText(string strTitle, string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        if (!str.StartsWith(strSkillKey))
        {
            nextItem.InitTooltipItem(strTitle, str);
            return;
        }
        string[] arrSkill = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < arrSkill.Length; i++)
        {
            SkillKey eKey;
            if (Enum.TryParse(arrSkill[i].Substring(strSkillKey.Length), out eKey) && eKey != SkillKey.eNone)
            {
                nextItem.InitTooltipItem(BData.GetSkill(eKey).strName, GC.GetSkillDesc(eKey));
            }
        }
    }

    /// <summary>
    /// One row per piece of equipment of the unit whose uID is given; the demon lord is not in the
    /// monster list, so its data is checked as well.
    /// </summary>
    void AddEquipment(string strUID)
    {
        long uID;
        if (!long.TryParse(strUID, out uID))
        {
            return;
        }
        PlayerMonsterData data = GC.GetPlayerMonster(uID);
        if (data == null && GC.current.dataMW != null && GC.current.dataMW.uID == uID)
        {
            data = GC.current.dataMW;
        }
        if (data == null)
        {
            return;
        }
        for (int i = 0; i < data.listNewEquipment.Count; i++)
        {
            string strSkill = string.Empty;
            for (int j = 0; j < data.listNewEquipment[i].listSkill.Count; j++)
            {
                strSkill += (j > 0 ? ", " : string.Empty) + BData.GetSkill(data.listNewEquipment[i].listSkill[j]).strName;
            }
            nextItem.InitTooltipItem(BData.GetEquipment(data.listNewEquipment[i].sID).strName, strSkill);
        }
    }

    /// <summary>
    /// Hangs the tooltip under rtTopParent (or the popup when one is given) and puts it above the
    /// element, or below it when bRev or bBottom asks; bCenterBottom centres it at the bottom of
    /// its parent. height, when set, is the board's height.
    /// </summary>
    void SetPosition(RectTransform trParent, RectTransform rtTopParent, bool bRev, RectTransform rtPopup, float height, bool bCenterBottom, bool bBottom)
    {
        RectTransform rtParent = rtPopup != null ? rtPopup : rtTopParent;
        transform.SetParent(rtParent, false);
        transform.SetAsLastSibling();
        transform.localScale = Vector3.one;

        if (height > 0f)
        {
            rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }

        if (bCenterBottom)
        {
            rtBoard.position = rtParent.position + new Vector3(0f, -rtParent.rect.height * 0.5f + rtBoard.rect.height * 0.5f, 0f);
            return;
        }

        float fOffsetY = (trParent.rect.height + rtBoard.rect.height) * 0.5f + fGap;
        rtBoard.position = trParent.position + new Vector3(0f, bRev || bBottom ? -fOffsetY : fOffsetY, 0f);
    }
}
