using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CALMENO;

/// <summary>
/// The hero upgrade cards the run holds, one card per kind with its count. Opened as
/// "PopupHeroUpgrade".
/// </summary>
public class PopupHeroUpgarde : UIPage
{
    public static PopupHeroUpgarde single;

    public Text textTitle;
    public RectTransform rtTopboard;
    public RectTransform rtPopup;
    public List<ScrollItemHeroUpgrade> listItem;

    ScrollItemHeroUpgrade nextItem
    {
        get { return UIMgr.NextItem(listItem); }
    }

    protected override void Awake()
    {
        base.Awake();
        single = this;

        textTitle.text = BData.GetStrings("ui_hero_upgrade_card_count");
    }

    protected override void Start()
    {
        base.Start();
        Refresh();
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    void Refresh()
    {
        for (int i = 0; i < listItem.Count; i++)
            listItem[i].gameObject.SetActive(false);

        // Cards of one kind show once, with how many the run holds.
        Dictionary<HeroUpgradeKey, int> dictCnt = new Dictionary<HeroUpgradeKey, int>();
        foreach (PlayerHeroUpgradeData data in GC.current.dictHeroUpgrade.Values)
        {
            if (dictCnt.ContainsKey(data.eKey))
                dictCnt[data.eKey]++;
            else
                dictCnt.Add(data.eKey, 1);
        }

        foreach (KeyValuePair<HeroUpgradeKey, int> pair in dictCnt)
            nextItem.InitHeroUpgradeCard(pair.Key, rtTopboard, rtPopup, pair.Value, false);
    }

    /// <summary>
    /// Only the card just clicked stays clicked.
    /// </summary>
    public void RefreshCardClick(ScrollItemHeroUpgrade item)
    {
        for (int i = 0; i < listItem.Count; i++)
        {
            if (listItem[i] != item && listItem[i].isClick)
                listItem[i].isClick = false;
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }

    void OnDestroy()
    {
        if (single == this)
            single = null;
    }
}
