/*
 * Shows every quest in BData.dictQuest as a ScrollItemQuest row along with the player's maseog
 * count. The static single lets other code call RefreshQuestList after a claimed reward changes
 * quest state or GC.uMaseog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CALMENO;

/// <summary>
/// The quest list: one ScrollItemQuest for each quest; a claimed reward refreshes it.
/// </summary>
public class PopupQuest : UIPage
{
    public static PopupQuest single;

    public Text textTitle;
    public Text textMaseog;
    public List<ScrollItemQuest> listItem;

    ScrollItemQuest nextItem
    {
        get { return UIMgr.NextItem(listItem); }
    }

    protected override void Awake()
    {
        base.Awake();
        single = this;

        textTitle.text = BData.GetStrings("UI0047");
    }

    protected override void Start()
    {
        base.Start();
        RefreshQuestList();
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    public void RefreshQuestList()
    {
        // Hides every row first, so a refresh starts from a blank list and then sets up one row
        // per quest.
        for (int i = 0; i < listItem.Count; i++)
            listItem[i].gameObject.SetActive(false);

        foreach (QuestData data in BData.dictQuest.Values)
            nextItem.InitItem(data);

        textMaseog.text = GC.uMaseog.ToString("N0");
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }

    void OnDestroy()
    {
        // Cleared only if it still points at this page, so a newer page's reference survives.
        if (single == this)
            single = null;
    }
}
