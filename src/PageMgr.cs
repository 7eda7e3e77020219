/*
 * Tracks a current page over a count of items split into fixed-size pages, shows it as a
 * "current/total" label with left and right arrows, and cuts caller lists down to that page. Init
 * or RefreshPage sets the item count and page size and derives the page total. Every page change
 * goes through the clamping nPage setter, which also redraws the label and arrows. MovePage steps
 * the page, runs the stored callback so the caller can read nStartNum and nLastNum or call Paging,
 * and fades the label in and out through crPageText, sharing isPlaying and fPageAniTime with it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CALMENO;

public class PageMgr : FontMgr
{
    int nPageNum = 0;
    int nMaxPageNum;
    /// <summary>
    /// Index of the first item on the current page: page 2 at 5 per page gives 10, and nLastNum
    /// then gives 14, an inclusive bound.
    /// </summary>
    public int nStartNum => (int)(nPageNum * nOnePageCount);
    public int nLastNum => (int)(nStartNum + nOnePageCount) - 1;
    int nItemCount;
    int nPage { get { return nPageNum; }
        // Clamps to 0..nMaxPageNum-1 before storing, so 7 with 3 pages becomes 2. It then writes
        // the one-based label, sizes the backing image to the text plus 20, and shows each arrow
        // only when a page exists in that direction.
        set {
            if (value >= nMaxPageNum - 1) {
                value = nMaxPageNum - 1;
            } else if (value < 0)
            {
                value = 0;
            }
            nPageNum = value;
            textPage.text = (nPageNum + 1).ToString("N0") + "/" + nMaxPageNum.ToString("N0");

            imgPage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textPage.preferredWidth + 20f);

            imgRight.gameObject.SetActive(nMaxPageNum > 1 && value < nMaxPageNum - 1);
            imgLeft.gameObject.SetActive(nMaxPageNum > 1 && value > 0);
        } }

    public Text textPage;
    public Image imgPage;

    public Image imgLeft;
    public Image imgRight;

    System.Action after;

    public object objItems;
    bool isPlaying = false;

    public void Start()
    {
        listText.Add(textPage);
        FontConvert();
    }

    /// <summary>
    /// Stores the count, list object and callback, derives the page total, and by default returns
    /// to the first page with the label hidden and its fade timer cleared. With bInitAndRefresh the
    /// callback runs at once, so refresh must be non-null then.
    /// </summary>
    public void Init(int nItemCount, System.Action refresh = null, object objItems = null, bool bInitAndRefresh = false, bool bRefreshPage = true, int nOnPageCount = 5)
    {
        this.nItemCount = nItemCount;
        this.objItems = objItems;
        this.after = refresh;
        this.nOnePageCount = nOnPageCount;
        // nOnePageCount is a float, so a partial last page counts: 12 items at 5 per page gives 3,
        // as in RefreshPage.
        nMaxPageNum = Mathf.CeilToInt(nItemCount / nOnePageCount);
        if (bRefreshPage)
        {
            nPage = 0;
        }
        textPage.fontSize = 25;

        fPageAniTime = 0f;
        imgPage.gameObject.SetActive(false);

        isPlaying = false;

        imgLeft.rectTransform.localScale = imgRight.rectTransform.localScale = new Vector2(1.7f, 1.7f);

        gameObject.SetActive(true);

        if (bInitAndRefresh)
        {
            after();
        }
    }

    public int RefreshPage(int nItemCount, int nOnePageCount = 5, int _nPage = -1)
    {
        this.nOnePageCount = nOnePageCount;
        nMaxPageNum = Mathf.CeilToInt((float)nItemCount / (float)nOnePageCount);
        if(_nPage >= 0)
        {
            nPage = _nPage;
        }
        else
        {
            // Assigning the page to itself reruns the setter: the old page is clamped to the new
            // total and the label and arrows are redrawn, so page 4 becomes 2 when 12 items at 5
            // per page leave 3 pages.
            nPage = nPage;

        }
        return nPage;
    }
    float fPageAniTime = 0;
    float nOnePageCount = 5;

    /// <summary>
    /// Does nothing with no items. The callback runs after the page has changed. While the fade is
    /// running, setting its timer to 1 sends it back to the start of the full-opacity hold instead
    /// of starting a second coroutine.
    /// </summary>
    public void MovePage(int nVal)
    {
        if (nItemCount == 0)
            return;

        nPage += nVal;
        if (after != null)
        {
            after();
        }
        if (isPlaying == false)
        {
            if (crPageMove != null)
                StopCoroutine(crPageMove);
            fPageAniTime = 0f;
            StartCoroutine(crPageText());
        }        
        else
        {
            fPageAniTime = 1f;
        }
    }
    Coroutine crPageMove;
    IEnumerator crPageText(float fWait = 0f)
    {
        isPlaying = true;
        imgPage.gameObject.SetActive(true);
        float fRate = 0f;

        Color coAlpha = imgPage.color;
        Color coText = textPage.color;
        while (isPlaying)
        {
            // Timeline in unscaled seconds: fade in to 0.8 alpha from 0 to 1, hold until 1.5, fade
            // out until 2.5, then stop.
            fPageAniTime = Mathf.Min(fPageAniTime + Time.unscaledDeltaTime, 3f);

            if (fPageAniTime <= 1f)
            {
                fRate = Easing.Quintic.Out(fPageAniTime);
                coText.a = coAlpha.a = 0.8f * fRate;
            }
            else if (fPageAniTime <= 1.5f)
            {
                coText.a = coAlpha.a = 0.8f;
            }
            else if (fPageAniTime < 2.5)
            {
                fRate = Easing.Quintic.Out(fPageAniTime - 1.5f);
                coText.a = coAlpha.a = 0.8f * (1f - fRate);

            }
            else if (fPageAniTime < 3f)
            {
                isPlaying = false;
                break;
            }
            imgPage.color = coAlpha;
            textPage.color = coText;
            yield return null;
        }
        imgPage.gameObject.SetActive(false);
        fPageAniTime = 0f;

    }


    /// <summary>
    /// Copies items nStartNum through nLastNum and stops at the end of the list: 12 items, page
    /// index 2, 5 per page returns items 10 and 11. An empty list gives an empty result. The
    /// overloads below do the same for their element types.
    /// </summary>
    public List<long> Paging(List<long> list)
    {
        List<long> l = new List<long>();
        for (int i = nStartNum, j = nLastNum; i <= j; i++)
        {
            if (list.Count == 0 || list.Count <= i)
                break;

            l.Add(list[i]);
        }
        return l;
    }

    public List<TortureToolKey> Paging(List<TortureToolKey> list)
    {
        List<TortureToolKey> l = new List<TortureToolKey>();
        for (int i = nStartNum, j = nLastNum; i <= j; i++)
        {
            if (list.Count == 0 || list.Count <= i)
                break;

            l.Add(list[i]);
        }
        return l;
    }

    public List<PlayerMonsterData> Paging(List<PlayerMonsterData> list)
    {
        List<PlayerMonsterData> l = new List<PlayerMonsterData>();
        for (int i = nStartNum, j = nLastNum; i <= j; i++)
        {
            if (list.Count == 0 || list.Count <= i)
                break;

            l.Add(list[i]);
        }
        return l;
    }

    public List<PlayerAreaData> Paging(List<PlayerAreaData> list)
    {
        List<PlayerAreaData> l = new List<PlayerAreaData>();
        for (int i = nStartNum, j = nLastNum; i <= j; i++)
        {
            if (list.Count == 0 || list.Count <= i)
                break;

            l.Add(list[i]);
        }
        return l;
    }

    public List<PlayerPrisonerData> Paging(List<PlayerPrisonerData> list)
    {
        List<PlayerPrisonerData> l = new List<PlayerPrisonerData>();
        for (int i = nStartNum, j = nLastNum; i <= j; i++)
        {
            if (list.Count == 0 || list.Count <= i)
                break;

            l.Add(list[i]);
        }
        return l;
    }
}
