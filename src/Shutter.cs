/*
 * Darkens a full-screen image over unscaled time, runs a named command while the screen is black,
 * then fades back, and also hands out pooled card objects. Fade stores the command in strCmd and
 * restarts the one FadeInOut coroutine kept in cr; strCmd is read only after the fade-out ends, so
 * the last Fade call decides what runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CALMENO;

/// <summary>
/// Deck관리 화면 셔터
/// </summary>
public class Shutter : MonoBehaviour
{
    private Coroutine cr;
    /// <summary>
    /// Awake sets this to the instance that woke most recently.
    /// </summary>
    public static Shutter single;

    /// <summary> 페이드인아웃 할 검은 배경 </summary>
    public Image imgBlack;
    private string strCmd;
    private bool bFadeOut = false;

    public List<ScrollItemCard> listCard;

    /// <summary>
    /// 다음 사용하지 않는 카드 슬롯의 오브젝트를 가져온다
    /// </summary>
    public ScrollItemCard NextShowCard
    {
        get
        {
            // The first card that is inactive in the hierarchy is activated and returned. For
            // example, with cards 0 and 1 active, card 2 is returned.
            for (int i = 0; i < listCard.Count; i++)
            {
                if (listCard[i].gameObject.activeInHierarchy)
                {
                    continue;
                }
                listCard[i].gameObject.SetActive(true);
                return listCard[i];
            }

            // When every card is in use, a new card is built from the prefab under the first
            // card's parent, so listCard needs at least one entry, and it is added to the pool for
            // reuse.
            GameObject go = Instantiate<GameObject>(ResourceMgr.GetEtcPrefab("CardItem"));
            RectTransform rt = go.transform as RectTransform;
            rt.SetParent(listCard[0].rtTransform.parent, false);
            rt.anchorMax = Vector2.one * 0.5f;
            rt.anchorMin = Vector2.one * 0.5f;

            ScrollItemCard card = go.GetComponent<ScrollItemCard>();
            card.btnCard.enabled = false;
            listCard.Add(card);

            return card;
        }
    }

    public void Awake()
    {
        single = this;
        imgBlack.raycastTarget = false;
    }

    /// <summary>
    /// 화면 페이드인아웃<br/>(*기존Fade함수는 버튼 클릭시 UIManager를 통하여 호출됨)
    /// </summary>
    public void Fade(string _strCmd, float fDelay = 0, float fFadeIn = 1, float fFadeOut = 1)
    {
        if (cr != null)
        {
            // The new run sets fTime from zero, so alpha drops to near zero instead of continuing
            // from the stopped fade.
            StopCoroutine(cr);
        }

        strCmd = _strCmd;
        cr = StartCoroutine(FadeInOut(fDelay, fFadeOut, fFadeIn));
    }

    private IEnumerator FadeInOut(float fDelay, float fFadeOut, float fFadeIn)
    {
        if (fDelay > 0)
        {
            // The delay uses scaled time, but both fades use unscaled time.
            yield return new WaitForSeconds(fDelay);
        }

        Color co = imgBlack.color;
        float fTime = 0;

        // Clicks are blocked from here until the fade-in finishes.
        imgBlack.raycastTarget = true;

        while (true)
        {
            // Clamping lets fTime equal fFadeOut exactly, so the Equals check ends the loop. For
            // example, fFadeOut 1 with 0.4-second frames gives alpha 0.4, 0.8 and then 1.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, fFadeOut);
            co.a = fTime / fFadeOut;
            imgBlack.color = co;

            yield return null;

            if (fTime.Equals(fFadeOut))
            {
                break;
            }
        }

        if (pageDefence.obj != null && pageDefence.obj.tooltip != null && pageDefence.obj.tooltip.isActiveAndEnabled)
        {
            pageDefence.obj.tooltip.gameObject.SetActive(false);
        }

        if (strCmd.Equals("InitActionTree"))
        {
            pageDefence.obj.actionTreeCanvas.InitActionTree(true);
            pageDefence.obj.SettingUI(UIActionType.eActionCardTree, true, string.Empty);

            // The flag is set before the prompt, so the review question is asked only once after
            // day 20.
            if (!GC.GetBool(ValueKey.eReview) && GC.current.nDay > 20)
            {
                GC.SetBool(ValueKey.eReview, true);
                UIMgr.GetMsg().SetYesNo("Review", BData.GetStrings("UI0163"), false);
            }
        }

        fTime = 0;
        while (true)
        {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, fFadeIn);
            co.a = 1 - (fTime / fFadeIn);
            imgBlack.color = co;

            yield return null;

            if (fTime.Equals(fFadeIn))
            {
                break;
            }
        }

        imgBlack.raycastTarget = false;
        yield break;
    }
}
