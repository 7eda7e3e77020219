using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The after-image of a card that is taken away: ToDrop lets the image fall and fade behind the
/// card, ToSetColor fades the card's images to an alpha of nAlpha (0 or 1). Both run in unscaled
/// time over fDuration.
/// </summary>
public class Ghost : MonoBehaviour
{
    public Image imgGhost;
    public float fDuration = 0.5f;
    public float fDropY = 120f;

    public IEnumerator ToDrop()
    {
        RectTransform rtGhost = imgGhost.rectTransform;
        Vector2 vStart = rtGhost.anchoredPosition;
        Color color = imgGhost.color;
        imgGhost.gameObject.SetActive(true);

        float fTime = 0f;
        while (fTime < 1f)
        {
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime / fDuration);
            rtGhost.anchoredPosition = vStart + new Vector2(0f, -fDropY * Easing.Quadratic.In(fTime));
            color.a = 1f - fTime;
            imgGhost.color = color;
            yield return null;
        }

        imgGhost.gameObject.SetActive(false);
        rtGhost.anchoredPosition = vStart;
    }

    public IEnumerator ToSetColor(int nAlpha)
    {
        Image[] arrImage = GetComponentsInChildren<Image>();
        float[] arrFrom = new float[arrImage.Length];
        for (int i = 0; i < arrImage.Length; i++)
        {
            arrFrom[i] = arrImage[i].color.a;
        }

        float fTime = 0f;
        while (fTime < 1f)
        {
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime / fDuration);
            for (int i = 0; i < arrImage.Length; i++)
            {
                if (arrImage[i] == imgGhost)
                {
                    continue;
                }
                Color color = arrImage[i].color;
                color.a = Mathf.Lerp(arrFrom[i], nAlpha, fTime);
                arrImage[i].color = color;
            }
            yield return null;
        }
    }
}
