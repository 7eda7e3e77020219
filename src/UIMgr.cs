using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Base of the scene pages (pageStart, pageTitle, pageDefence). The page of the running scene is
/// kept in single, so the static calls reach it. The tables and the save are loaded by the first
/// page that wakes. Popups (UIPage) open above the scene's page in a stack; the top one has focus.
/// </summary>
public partial class UIMgr : MonoBehaviour
{
    protected static UIMgr single;

    static readonly List<UIPage> listStack = new List<UIPage>();

    /// <summary> The open popups, bottom first </summary>
    public static IReadOnlyList<UIPage> listPage
    {
        get
        {
            listStack.RemoveAll(page => page == null);
            return listStack.AsReadOnly();
        }
    }

    /// <summary> The top popup, else the scene's page </summary>
    public static MonoBehaviour focused
    {
        get
        {
            IReadOnlyList<UIPage> list = listPage;
            return list.Count > 0 ? (MonoBehaviour)list[list.Count - 1] : single;
        }
    }

    /// <summary> Fade-in the next scene plays after ChangeScene </summary>
    static float fSceneFadeIn;
    static Color colorSceneFade;

    /// <summary> Full-screen image the scene changes fade through </summary>
    public Image imgFade;
    /// <summary> Short message that hides by itself </summary>
    public GameMsgBox gameMsgBox;

    protected virtual void Awake()
    {
        single = this;
        listStack.Clear();
        if (BData.bLoad == false)
            BData.LoadData();
        LoadSave();
        imgFade.gameObject.SetActive(false);
        gameMsgBox.gameObject.SetActive(false);
    }

    /// <summary> Loads the save once (UIMgr.LoadSave.cs) </summary>
    partial void LoadSave();

    protected virtual void Start()
    {
        if (fSceneFadeIn > 0)
            StartCoroutine(Fade(colorSceneFade, 1, 0, fSceneFadeIn, null));
        fSceneFadeIn = 0;
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// Opens the popup prefab "Popup/" + strName on top of the open pages.
    /// </summary>
    public static UIPage AddPage(string strName)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Popup/" + strName), single.transform);
        go.name = strName;
        UIPage page = go.GetComponent<UIPage>();
        listStack.Add(page);
        return page;
    }

    public static void RemoveTop()
    {
        IReadOnlyList<UIPage> list = listPage;
        if (list.Count == 0)
            return;

        UIPage page = list[list.Count - 1];
        listStack.Remove(page);
        Destroy(page.gameObject);
    }

    /// <summary>
    /// A message that is a strings key shows that string. bBox asks for OK in a message box,
    /// otherwise the message shows for a while and hides; bYesNo asks strKey instead.
    /// </summary>
    public static void SetMsg(string strMsg, bool bBox = false, bool bYesNo = false, string strKey = "")
    {
        strMsg = BData.GetStrings(strMsg);
        if (bYesNo)
            GetMsg().SetYesNo(strKey, strMsg);
        else if (bBox)
            GetMsg().SetMsg(strMsg);
        else
            single.gameMsgBox.InitMsg(strMsg);
    }

    /// <summary>
    /// Asks strMsg with YES and NO; YES calls "Real" + strKey on the page in focus now.
    /// </summary>
    public static void SetYesOrNo(string strKey, string strMsg, bool bBlind = true)
    {
        GetMsg().SetYesNo(strKey, strMsg, bBlind);
    }

    /// <summary>
    /// Opens a message box on top; the page in focus before it is the one its YES answers.
    /// </summary>
    public static PopupMsg GetMsg()
    {
        MonoBehaviour asker = focused;
        PopupMsg box = (PopupMsg)AddPage("PopupMsg");
        box.asker = asker;
        return box;
    }

    /// <summary>
    /// Sound is the engine's: the stand-in plays nothing, so only the name reaches here.
    /// </summary>
    public static void PlaySoundOneShot(string strSound)
    {
    }

    public static void StopMusic()
    {
    }

    /// <summary>
    /// Fades out to color over fOut seconds, loads the scene, and the new scene fades in over fIn.
    /// </summary>
    public static void ChangeScene(string strScene, float fOut, float fIn, Color color)
    {
        fSceneFadeIn = fIn;
        colorSceneFade = color;
        single.StartCoroutine(single.Fade(color, 0, 1, fOut, () => SceneManager.LoadScene(strScene)));
    }

    IEnumerator Fade(Color color, float fFrom, float fTo, float fDuration, Action after)
    {
        imgFade.gameObject.SetActive(true);
        float fTime = 0;
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, fDuration);
            color.a = Mathf.Lerp(fFrom, fTo, fDuration > 0 ? fTime / fDuration : 1);
            imgFade.color = color;

            if (fTime >= fDuration)
                break;

            yield return null;
        }

        if (fTo <= 0)
            imgFade.gameObject.SetActive(false);
        after?.Invoke();
    }

    /// <summary>
    /// The first hidden item of a pooled list, else a clone of its first item beside it; shown.
    /// </summary>
    public static T NextItem<T>(List<T> list) where T : Component
    {
        T item = list.Find(x => x.gameObject.activeSelf == false);
        if (item == null)
        {
            GameObject go = Instantiate(list[0].gameObject);
            go.transform.SetParent(list[0].transform.parent, false);
            item = go.GetComponent<T>();
            list.Add(item);
        }
        item.gameObject.SetActive(true);
        return item;
    }
}
