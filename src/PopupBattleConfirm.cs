using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Before a run starts with slots left unused: lists each one as "name: count/cap" and asks to
/// start anyway.
/// </summary>
public class PopupBattleConfirm : UIPage
{
    public Text textTitle;
    public Text textDesc;
    public Text textStart;
    public Text textCancel;
    public List<Text> listText;

    Text nextText
    {
        get { return UIMgr.NextItem(listText); }
    }

    protected override void Awake()
    {
        base.Awake();

        textTitle.text = BData.GetStrings("ui_battle_confirm");
        textDesc.text = BData.GetStrings("ui_battle_confirm_desc");
        textStart.text = BData.GetStrings("UI0101");
        textCancel.text = BData.GetStrings("UI0333");
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    /// <summary>
    /// Each key names its slot in the strings table as "ui_alert_" + key.
    /// </summary>
    public void Init(Dictionary<string, string> dictAlert)
    {
        for (int i = 0; i < listText.Count; i++)
            listText[i].gameObject.SetActive(false);

        foreach (KeyValuePair<string, string> pair in dictAlert)
            nextText.text = BData.GetStrings("ui_alert_" + pair.Key) + " : " + pair.Value;
    }

    public void OnStart()
    {
        UIMgr.RemoveTop();
        if (pageTitle.obj != null)
            pageTitle.obj.OnNewGame();
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
