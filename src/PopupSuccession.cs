using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CALMENO;

/// <summary>
/// At a new run's entry: the monsters and rooms carried over from the last run. Confirming applies
/// them through pageDefence.Succession.
/// </summary>
public class PopupSuccession : UIPage
{
    public Text textTitle;
    public Text textConfirm;
    public List<Text> listText;

    Text nextText
    {
        get { return UIMgr.NextItem(listText); }
    }

    protected override void Awake()
    {
        base.Awake();

        textTitle.text = BData.GetStrings("ui_succession");
        textConfirm.text = BData.GetStrings("UI0101");
    }

    protected override void Start()
    {
        base.Start();

        for (int i = 0; i < listText.Count; i++)
            listText[i].gameObject.SetActive(false);

        List<PlayerMonsterData> listMon = GC.listSuccMonster;
        for (int i = 0; i < listMon.Count; i++)
            nextText.text = BData.GetStrings("UI0012") + " : " + BData.GetUnit(listMon[i].sID).strName;

        List<PlayerAreaData> listRoom = GC.listSuccRoom;
        for (int i = 0; i < listRoom.Count; i++)
            nextText.text = BData.GetStrings("UI0065") + " : " + BData.GetRoom(listRoom[i].eRoomID).strName;
    }

    /// <summary>
    /// The carried-over monsters and rooms are applied once, whichever way the popup closes.
    /// </summary>
    public void OnConfirm()
    {
        UIMgr.RemoveTop();
        if (pageDefence.obj != null)
            pageDefence.obj.Succession();
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnConfirm();
        }
    }
}
