using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// [UI] 스크롤의 상단하단 지시표시바를 제어해주는 클래스
/// </summary>
public class ScrollPickMgr : MonoBehaviour
{
    public RectTransform rt;
    public Image img;
    /// <summary> 스크롤의 상단방향 새로입력표시바 </summary>
    public RectTransform rtTopPick;
    /// <summary> 스크롤의 하단방향 새로입력표시바 </summary>
    public RectTransform rtBottomPick;
    /// <summary> 스크롤의 좌측방향 새로입력표시바 </summary>
    public RectTransform rtLeftPick;
    /// <summary> 스크롤의 우측방향 새로입력표시바 </summary>
    public RectTransform rtRightPick;
    /// <summary> 피벗이 변경된 ScrollRect를 등록하자 이게 수천개나 생성됨...ScrollRect작성시 Pivot(0,0) 추천 </summary>
    public ScrollRect sr;

    /// <summary> true = 스크롤 하고있음 </summary>
    private bool bLoading;

    /// <summary> true = vertical 스크롤 활성화 </summary>
    private bool bVertical;

    /// <summary> true = horizontal 스크롤 활성화 </summary>
    private bool bHorizontal;

    /// <summary> 스크롤처리 코루틴 저장용 </summary>
    private Coroutine crMove;

    /// <summary> Pick의 sizeDelta값 </summary>
    public Vector2 vPickScale = Vector2.zero;

    /// <summary>
    /// Raycast와 Pick관련 오브젝트를 초기화함
    /// </summary>
    private void Awake()
    {
        // The overlay image never takes touches, so drags reach the scroll view beneath it.
        img.raycastTarget = false;

        // All four arrows start hidden; Start shows only the pair for the scrolling axis.
        rtTopPick.gameObject.SetActive(false);
        rtBottomPick.gameObject.SetActive(false);
        rtLeftPick.gameObject.SetActive(false);
        rtRightPick.gameObject.SetActive(false);
    }

    /// <summary>
    /// 스크롤 방향과 시작시 스크롤이 있는지, 등록되어 있는지 체크 후 Pick 활성화 여부를 결정함
    /// </summary>
    private void Start()
    {
        bVertical = sr.vertical;
        bHorizontal = sr.horizontal;

        if (sr == null)
        {
            Debug.Log("[Error]참조할 ScrollRect를 지정해주세요.");
        }

        // Zero means no size was set in the inspector, so the arrows fall back to 25 by 25.
        if (vPickScale == Vector2.zero)
        {
            vPickScale = new Vector2(25f, 25f);
        }

        if (bVertical)
        {
            if (!sr.vertical)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
        }
        else if (bHorizontal)
        {
            if (!sr.horizontal)
            {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
        }

        rtTopPick.sizeDelta = vPickScale;
        rtBottomPick.sizeDelta = vPickScale;
        rtLeftPick.sizeDelta = vPickScale;
        rtRightPick.sizeDelta = vPickScale;

        // Vertical takes priority: a view that scrolls both ways only gets the top and bottom
        // arrows, and only vertical motion is tracked or animated.
        if (bVertical)
        {
            rtTopPick.gameObject.SetActive(true);
            rtBottomPick.gameObject.SetActive(true);
        }
        else if (bHorizontal)
        {
            rtLeftPick.gameObject.SetActive(true);
            rtRightPick.gameObject.SetActive(true);

        }

        // The first arrow update waits for LateUpdate, after layout has given the viewport and
        // content their real sizes.
        bLoading = true;
    }

    /// <summary> 
    /// 최초 스크롤ReftSize 캐싱마치는페이드 대기용
    /// </summary>
    public void LateUpdate()
    {
        // Runs once; after that, arrows only change when OnChangeScroll is called as the scroll
        // callback.
        if (bLoading)
        {
            OnChangeScroll();
            bLoading = false;
        }
    }

    /// <summary>
    /// 스크롤 콜백함수.
    /// </summary>
    public void OnChangeScroll()
    {
        if (sr == null)
        {
            return;
        }

        if (bVertical)
        {
            OnChangeScrollVertical(sr);
        }
        else if (bHorizontal)
        {
            OnChangeScrollHorizontal(sr);
        }
    }

    /// <summary>
    /// 수직 스크롤 처리
    /// </summary>
    /// <param name="rect"> 해당 스크롤뷰 </param>
    private void OnChangeScrollVertical(ScrollRect rect)
    {
        if (rect == null)
        {
            return;
        }

        // Content no taller than the viewport has nothing to scroll, so both arrows hide whatever
        // the position.
        if (rect.viewport.rect.height >= rect.content.rect.height)
        {
            rtTopPick.gameObject.SetActive(false);
            rtBottomPick.gameObject.SetActive(false);
            return;
        }

        // A vertical normalized position of 1 is the top, so the top arrow hides there; 0 is the
        // bottom and hides the bottom arrow.
        if (rect.verticalNormalizedPosition >= 1)
        {
            rtTopPick.gameObject.SetActive(false);
        }
        else
        {
            rtTopPick.gameObject.SetActive(true);
        }

        if (rect.verticalNormalizedPosition <= 0)
        {
            rtBottomPick.gameObject.SetActive(false);
        }
        else
        {
            rtBottomPick.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 수평 스크롤 처리
    /// </summary>
    /// <param name="rect"> 해당 스크롤뷰 </param>
    private void OnChangeScrollHorizontal(ScrollRect rect)
    {
        if (rect == null)
        {
            return;
        }

        // Content no wider than the viewport hides both side arrows whatever the position.
        if (rect.viewport.rect.width >= rect.content.rect.width)
        {
            rtLeftPick.gameObject.SetActive(false);
            rtRightPick.gameObject.SetActive(false);
            return;
        }

        // At position 1 the right arrow hides and at 0 the left arrow hides; any value in between
        // shows both.
        if (rect.horizontalNormalizedPosition >= 1)
        {
            rtRightPick.gameObject.SetActive(false);
        }
        else
        {
            rtRightPick.gameObject.SetActive(true);
        }

        if (rect.horizontalNormalizedPosition <= 0)
        {
            rtLeftPick.gameObject.SetActive(false);
        }
        else
        {
            rtLeftPick.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 스크롤 처리 fDiff는 움직일 값, fDef는 시작 값, fFinish는 보정할 값 (fTime을 재사용하는것이므로 ~Coroutine을 이용하는것이 좋음)
    /// </summary>
    private IEnumerator MoveScroll(float fDiff, float fDef, float fFinish)
    {
        float fTime = 0;

        if (fDiff == 0)
        {
            yield break;
        }

        while (true)
        {
            // Progress grows 5 per unscaled second, so the move takes about 0.2 s even when
            // Time.timeScale is 0; clamping to 1 makes the last frame land exactly on fDef +
            // fDiff.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 5f, 1);

            if (bVertical)
            {
                sr.verticalNormalizedPosition = fDef + fDiff * fTime;
            }
            else if (bHorizontal)
            {
                sr.horizontalNormalizedPosition = fDef + fDiff * fTime;
            }

            // The exact compare works because Mathf.Min returns exactly 1 once the clamp applies.
            if (fTime == 1)
            {
                break;
            }

            yield return null;
        }

        // fFinish sits 0.05 past the end of the 0 to 1 range, so the position is finally pushed
        // beyond the edge rather than left at it.
        if (bVertical)
        {
            sr.verticalNormalizedPosition = fFinish;
        }
        else if (bHorizontal)
        {
            sr.horizontalNormalizedPosition = fFinish;
        }
    }

    /// <summary>
    /// 스크롤뷰 최상단으로 이동<br/>(수직: UP 방향, 수평: Right 방향)
    /// </summary>
    public void MoveMax()
    {
        if (sr == null)
        {
            return;
        }

        // Stops an unfinished move so two coroutines never write the position in the same frame.
        if (crMove != null)
        {
            StopCoroutine(crMove);
        }

        float fDef = 0;
        if (bVertical)
        {
            fDef = sr.verticalNormalizedPosition;
            // Already within 0.01 of 1, so no move starts. Example: from 0.6 the move gets fDiff
            // 0.4, eases 0.6 to 1, then ends at 1.05.
            if (fDef >= 0.99f && fDef <= 1)
            {
                return;
            }
            crMove = StartCoroutine(MoveScroll(1 - fDef, fDef, 1.05f));
        }
        else if (bHorizontal)
        {
            fDef = sr.horizontalNormalizedPosition;
            // Already within 0.01 of 1, so no move starts. Example: from 0.3 the move gets fDiff
            // 0.7 and ends at 1.05.
            if (fDef >= 0.99f && fDef <= 1)
            {
                return;
            }
            crMove = StartCoroutine(MoveScroll(1 - fDef, fDef, 1.05f));
        }
    }

    /// <summary>
    /// 스크롤뷰 최하단으로 이동
    /// </summary>
    public void MoveMin()
    {
        if (sr == null)
        {
            return;
        }

        if (crMove != null)
        {
            StopCoroutine(crMove);
        }

        float fDef = 0;
        if (bVertical)
        {
            fDef = sr.verticalNormalizedPosition;
            // Vertical and horizontal MoveMin both drive the position toward 0.
            if (fDef >= 0 && fDef <= 0.01f)
            {
                return;
            }
            crMove = StartCoroutine(MoveScroll(0 - fDef, fDef, -0.05f));
        }
        else if (bHorizontal)
        {
            fDef = sr.horizontalNormalizedPosition;
            if (fDef >= 0 && fDef <= 0.01f)
            {
                return;
            }
            crMove = StartCoroutine(MoveScroll(0 - fDef, fDef, -0.05f));
        }
    }
}
