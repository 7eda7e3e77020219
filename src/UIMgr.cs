using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Base of the scene pages (pageStart, pageTitle, pageDefence). The page of the running scene is
/// kept in single, so the static calls reach it. The tables are loaded by the first page that wakes.
/// </summary>
public class UIMgr : MonoBehaviour
{
    protected static UIMgr single;

    /// <summary> Fade-in the next scene plays after ChangeScene </summary>
    static float fSceneFadeIn;
    static Color colorSceneFade;

    /// <summary> Full-screen image the scene changes fade through </summary>
    public Image imgFade;

    protected virtual void Awake()
    {
        single = this;
        if (BData.bLoad == false)
            BData.LoadData();
        imgFade.gameObject.SetActive(false);
    }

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
    /// Sound is the engine's: the stand-in plays nothing, so only the name reaches here.
    /// </summary>
    public static void PlaySoundOneShot(string strSound)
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
}
