/*
 * Lists the kills of the last defence, read from pageDefence.obj's listKill, as one text row per
 * unit kind with its count, plus the total. Start first hides every row, then counts kills per sID
 * while keeping first-seen order, then fills the rows through UIMgr.NextItem. Escape or OnClose
 * pops the page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CALMENO;

/// <summary>
/// After a battle: the heroes killed in it, one line for each kind with its count.
/// </summary>
public class PopupBattleInfo : UIPage
{
    public Text textTitle;
    public Text textTotal;
    public List<Text> listText;

    Text nextText
    {
        get { return UIMgr.NextItem(listText); }
    }

    protected override void Awake()
    {
        base.Awake();

        textTitle.text = BData.GetStrings("UI0107");
    }

    protected override void Start()
    {
        base.Start();

        for (int i = 0; i < listText.Count; i++)
            listText[i].gameObject.SetActive(false);

        // With no defence page the list is empty, so no rows are filled and the total reads 0.
        List<KillData> listKill = pageDefence.obj != null ? pageDefence.obj.listKill : new List<KillData>();
        // Kinds in the order they were first killed.
        List<short> listID = new List<short>();
        // Example: kills with sIDs 5, 7, 5 give dictCnt {5:2, 7:1} and listID [5, 7], so the rows
        // read "name5 x2" then "name7 x1".
        Dictionary<short, int> dictCnt = new Dictionary<short, int>();
        for (int i = 0; i < listKill.Count; i++)
        {
            short sID = listKill[i].sID;
            if (dictCnt.ContainsKey(sID))
                dictCnt[sID]++;
            else
            {
                dictCnt.Add(sID, 1);
                listID.Add(sID);
            }
        }

        for (int i = 0; i < listID.Count; i++)
            nextText.text = BData.GetUnit(listID[i]).strName + " x" + dictCnt[listID[i]];

        // Counts every kill, so it equals the sum of the row counts.
        textTotal.text = listKill.Count.ToString("N0");
    }

    protected override void Update()
    {
        base.Update();

        // The focus check keeps Escape from closing this page while another page sits above it.
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
