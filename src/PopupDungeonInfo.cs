using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

/// <summary>
/// The dungeon at a glance: day, score, rooms and monsters, over the page's dungeon-info screen
/// (GC.eDungeonUIType eShowDungeonInfo). Once it is closed a tap on a room or on the demon lord
/// shows its detail (they answer only while the page has focus); the dungeon button again
/// (CallDungeonInfo) goes back to the screen before.
/// </summary>
public class PopupDungeonInfo : UIPage
{
    public Text textTitle;
    public Text textDay;
    public Text textScore;
    public Text textRoom;
    public Text textMonster;

    static UIActionType eBeforeUIType;

    protected override void Awake()
    {
        base.Awake();

        textTitle.text = BData.GetStrings("ui_dungeon_info");
    }

    protected override void Start()
    {
        base.Start();

        if (GC.eDungeonUIType == UIActionType.eShowDungeonInfo)
        {
            pageDefence.obj.CloseDungeonInfoDetail();
            pageDefence.obj.SettingUI(eBeforeUIType, false);
            UIMgr.RemoveTop();
            return;
        }
        eBeforeUIType = GC.eDungeonUIType;
        pageDefence.obj.SettingUI(UIActionType.eShowDungeonInfo);

        textDay.text = GC.current.nDay.ToString();
        textScore.text = GC.uGameOverPT.ToString("N0") + " pt";
        // Rooms built: empty areas and the dark road are not rooms.
        textRoom.text = BData.GetStrings("UI0065") + " : " + GC.current.dictAreaBlueprint.Values.Count(a => a.eRoomID != RoomKey.eNone && a.eRoomID != RoomKey.eDarkRoad);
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
        UIMgr.RemoveTop();
    }
}
