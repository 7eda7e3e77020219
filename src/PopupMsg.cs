using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message box of UIMgr: a message with OK, or a question with YES and NO. YES closes the box,
/// then calls "Real" + key on the page that asked (RealBuySkin for "BuySkin").
/// </summary>
public class PopupMsg : UIPage
{
    public Text textMsg;
    public Text textOK;
    public Text textYes;
    public Text textNo;
    public GameObject goOK;
    public GameObject goYesNo;
    /// <summary> Dims the screen behind the box </summary>
    public Image imgBlind;

    string strKey = string.Empty;
    /// <summary> The page that asked: YES calls its "Real" + key </summary>
    internal MonoBehaviour asker;

    protected override void Awake()
    {
        base.Awake();

        textOK.text = BData.GetStrings("UI0101");
        textYes.text = BData.GetStrings("UI0101");
        textNo.text = BData.GetStrings("UI0333");
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnNo();
        }
    }

    public void SetMsg(string strMsg)
    {
        strKey = string.Empty;
        textMsg.text = strMsg;
        goOK.SetActive(true);
        goYesNo.SetActive(false);
        imgBlind.gameObject.SetActive(true);
    }

    public void SetYesNo(string strKey, string strMsg, bool bBlind = true)
    {
        this.strKey = strKey;
        textMsg.text = strMsg;
        goOK.SetActive(false);
        goYesNo.SetActive(true);
        imgBlind.gameObject.SetActive(bBlind);
    }

    public void OnOK()
    {
        OnNo();
    }

    public void OnYes()
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
        Close();
        if (asker == null)
            return;

        MethodInfo method = asker.GetType().GetMethod("Real" + strKey, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (method == null)
            Debug.Log("No answer Real" + strKey + " on " + asker.GetType().Name);
        else
            method.Invoke(asker, null);
    }

    public void OnNo()
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
        Close();
    }

    void Close()
    {
        if (UIMgr.focused == this)
            UIMgr.RemoveTop();
    }
}
