/*
 * Shows a popup with the icon, name and description of an acquired relic or book, then animates it
 * away. Each show resets the icon, sizes the background to the text, and restarts a single
 * coroutine, stopping any run still in progress. The coroutine fades the icon and text in over
 * about a third of a second, holds for two seconds, and fades the text out. It then hides the
 * background, eases the icon out over about two thirds of a second, and deactivates the object.
 * Every timing uses unscaled or realtime clocks, so the animation still plays while Time.timeScale
 * is 0.
 */
using System.Collections;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public class GetRelic : MonoBehaviour
{
    public static GetRelic single;

    public Text txtDesc;
    public Image imgBG;
    public Image imgIcon;

    private RectTransform rtBg;
    private RectTransform rt;

    /// <summary>
    /// fLastX is set to 0 and fLastY equals fStartY, so the background's return slide is horizontal
    /// only.
    /// </summary>
    private float fStartX;
    private float fLastX;

    private float fStartY;
    private float fLastY;

    private Vector2 vDefIconPos;

    private Coroutine cr;

    private void Awake()
    {
        // The icon starts fully transparent, so nothing shows before the first call.
        imgIcon.color = new Color(0f, 0f, 0f, 0f);
        rtBg = imgBG.transform as RectTransform;
        txtDesc.gameObject.SetActive(false);

        // Cached so each show can put the icon back where it began.
        this.vDefIconPos = imgIcon.rectTransform.anchoredPosition;

        fStartX = rtBg.anchoredPosition.x;
        fLastX = 0f;

        fStartY = fLastY = rtBg.anchoredPosition.y;
    }

    public void ShowRelicAcquired(RelicKey _eKey)
    {
        this.ShowAnimation(BData.GetRelic(_eKey).sprite, BData.GetRelic(_eKey).strName, GC.GetRelicDesc(_eKey));
    }

    public void ShowBookAcquired(BookKey eKey)
    {
        this.ShowAnimation(BData.GetBook(eKey).icon, GC.GetBookName(eKey, true), GC.GetBookDesc(eKey) + "\n<color='red'>" + BData.GetStrings("ui_book_warning_read") + "</color>");
    }

    /// <summary>
    /// Activates the object first, because Unity cannot start a coroutine on an inactive
    /// GameObject. Then it stops any earlier run so two coroutines never write the same colours.
    /// </summary>
    private void ShowAnimation(Sprite sprite, string strName, string strDesc)
    {
        gameObject.SetActive(true);

        if (cr != null)
            StopCoroutine(cr);

        imgIcon.sprite = sprite;
        rtBg.gameObject.SetActive(true);
        txtDesc.gameObject.SetActive(true);
        txtDesc.text = "<" + strName + ">\n" + strDesc;
        // The text is assigned before preferredHeight is read. A preferred height of 80 gives a
        // background 100 tall, including 20 of padding.
        rtBg.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, txtDesc.preferredHeight + 20f);
        // Resets position, scale and alpha in case a previous run was interrupted midway.
        imgIcon.rectTransform.anchoredPosition = vDefIconPos;
        imgIcon.rectTransform.localScale = new Vector2(1f, 1f);
        imgIcon.color = new Color(0f, 0f, 0f, 0f);

        cr = StartCoroutine(ShowAcquireAnimation());
    }

    private void OnDisable()
    {
        if (cr != null)
            StopCoroutine(cr);
    }

    IEnumerator ShowAcquireAnimation()
    {
        float fTime = 0f;
        float fRate = 0f;

        float fMoveX = fLastX - fStartX;
        float fMoveY = fLastY - fStartY;

        fTime = 0f;

        Color color = txtDesc.color;
        Color whiteColor = Color.white;
        color.a = 0f;
        whiteColor.a = 0f;

        txtDesc.gameObject.SetActive(true);
        txtDesc.color = color;

        while (true)
        {
            // A speed of 3 reaches 1 after about 0.33 s. Mathf.Min pins the value at exactly 1, so
            // the equality check below ends the loop.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 3f, 1f);

            color.a = fTime;
            whiteColor.a = fTime;

            imgIcon.color = whiteColor;
            txtDesc.color = color;

            if (fTime == 1f)
                break;

            yield return null;
        }  // while.

        // The realtime wait ignores timeScale.
        yield return new WaitForSecondsRealtime(2f);

        fTime = 0f;
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 3f, 1f);

            // whiteColor is updated here, but only the text is assigned, so the icon stays opaque
            // until the final phase.
            color.a = 1f - fTime;
            whiteColor.a = 1f - fTime;

            txtDesc.color = color;

            if (fTime == 1f)
                break;

            yield return null;
        }  // while.

        fMoveX = fStartX - fLastX;
        fMoveY = fStartY - fLastY;
        fTime = 0f;

        // The background is hidden before the slide, and its position is still set each frame.
        rtBg.gameObject.SetActive(false);

        while (true)
        {
            // A speed of 1.5 takes about 0.67 s. Clamp keeps fTime at 1 once reached. With fStartX
            // at -300, the x position starts at fLastX (0) and eases to -300.
            fTime = Mathf.Clamp(fTime + Time.unscaledDeltaTime * 1.5f, 0f, 1f);
            fRate = Easing.Exponential.Out(fTime);

            color.a = 1f - fRate;
            whiteColor.a = 1f - fRate;

            imgIcon.color = whiteColor;
            rtBg.anchoredPosition = new Vector2(fLastX + (fMoveX * fRate), fStartY + (fMoveY * fRate));

            if (fRate == 1f)
                break;

            yield return null;
        }  // while.

        // Deactivating the object triggers OnDisable.
        gameObject.SetActive(false);
    }
}
