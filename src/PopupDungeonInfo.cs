using UnityEngine;
using UnityEngine.UI;
using CALMENO;

/// <summary>
/// The dungeon at a glance: day, score, rooms and monsters. While it is open a tap on a room or on
/// the demon lord shows its detail (GC.eDungeonUIType eShowDungeonInfo).
/// </summary>
public class PopupDungeonInfo : UIPage
{
    public Text textTitle;
    public Text textDay;
    public Text textScore;
    public Text textRoom;
    public Text textMonster;

    UIActionType eBeforeUIType;

    protected override void Awake()
    {
        base.Awake();

        textTitle.text = BData.GetStrings("ui_dungeon_info");
    }

    protected override void Start()
    {
        base.Start();

        eBeforeUIType = GC.eDungeonUIType;
        GC.eDungeonUIType = UIActionType.eShowDungeonInfo;

        textDay.text = GC.current.nDay.ToString();
        textScore.text = GC.uGameOverPT.ToString("N0") + " pt";
        textRoom.text = BData.GetStrings("UI0065") + " : " + GC.current.dictAreaBlueprint.Count;
        textMonster.text = BData.GetStrings("UI0012") + " : " + GC.current.dictMonster.Count;
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    public void OnClose()
    {
        GC.eDungeonUIType = eBeforeUIType;
        if (pageDefence.obj != null)
            pageDefence.obj.CloseDungeonInfoDetail();
        UIMgr.RemoveTop();
    }
}
