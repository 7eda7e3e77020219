using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one difficulty level: its name, icon and the experience factor it gives.
/// </summary>
public class PopupDifficult : UIPage
{
    public Text textTitle;
    public Text textName;
    public Image imgIcon;
    public Text textExp;
    /// <summary> Marks the level as the one chosen </summary>
    public GameObject goSelect;

    protected override void Awake()
    {
        base.Awake();

        textTitle.text = BData.GetStrings("UI0347");
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    public void Init(int nLevel, bool bSelect)
    {
        textName.text = GC.GetDifficultName(nLevel, true, true);
        imgIcon.sprite = GC.GetDifficultIcon(BData.GetDifficultData(nLevel).eType);
        textExp.text = "EXP x" + GC.GetDifficultExp(nLevel).ToString("0.##");
        goSelect.SetActive(bSelect);
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
