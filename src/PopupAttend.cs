using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Daily attendance: opening it 22 hours or more after the last attendance adds a step to
/// GC.current.listAttend (the time as "yyyyMMddHHmmss"). Steps 1-14 give 10 maseog, 15-28 give 20;
/// the reward is counted into GC.uMaxMaseog from the steps.
/// </summary>
public class PopupAttend : UIPage
{
    const int nMaxStep = 28;

    public Text textTitle;
    public Text textDesc;
    /// <summary> One slot for each of the 28 steps </summary>
    public List<Text> listDay;
    public List<GameObject> listCheck;

    protected override void Awake()
    {
        base.Awake();

        textTitle.text = BData.GetStrings("ui_attend");
    }

    protected override void Start()
    {
        base.Start();

        bool bAttend = CheckAttend();
        Refresh();
        if (bAttend)
        {
            textDesc.text = BData.GetStrings("ui_attend_reward").Replace("[V1]", GetReward(GC.current.listAttend.Count).ToString());
            UIMgr.PlaySoundOneShot("PowerUp68_getReward");
        }
        else
        {
            textDesc.text = BData.GetStrings("ui_attend_next").Replace("[V1]", NextAttend().ToString("yyyy-MM-dd HH:mm"));
        }
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    DateTime NextAttend()
    {
        int nCnt = GC.current.listAttend.Count;
        return nCnt == 0 ? DateTime.MinValue : GC.GetNextAttendDateTime(GC.ConvertStringToDateTime(GC.current.listAttend[nCnt - 1]));
    }

    bool CheckAttend()
    {
        if (GC.current.listAttend.Count >= nMaxStep || GC.dateServerTime < NextAttend())
            return false;

        GC.current.listAttend.Add(GC.dateServerTime.ToString("yyyyMMddHHmmss"));
        SaveManager.PlayerDataSave();
        return true;
    }

    static int GetReward(int nStep)
    {
        return nStep <= 14 ? 10 : 20;
    }

    void Refresh()
    {
        for (int i = 0; i < listDay.Count && i < nMaxStep; i++)
        {
            listDay[i].text = (i + 1) + "\n" + GetReward(i + 1);
            if (i < listCheck.Count)
                listCheck[i].SetActive(i < GC.current.listAttend.Count);
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
