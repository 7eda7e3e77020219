using System.Collections;
using UnityEngine;

/// <summary>
/// Moves a card's RectTransform from where it stands to a target: MoveInit takes the start,
/// MoveTo sets the target, MoveAndDrop runs the move in unscaled time. A drop accelerates away
/// and hides the card at the end; otherwise it eases in and stays.
/// </summary>
public class Drop : MonoBehaviour
{
    public float fDuration = 0.5f;

    RectTransform rt;
    Vector2 vStart;
    Vector2 vTarget;
    bool bDrop;

    public void MoveInit()
    {
        rt = transform as RectTransform;
        vStart = vTarget = rt.anchoredPosition;
        bDrop = false;
    }

    public void MoveTo(Vector2 _vTarget, bool _bDrop)
    {
        vTarget = _vTarget;
        bDrop = _bDrop;
    }

    public IEnumerator MoveAndDrop()
    {
        float fTime = 0f;
        while (fTime < 1f)
        {
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime / fDuration);
            float fRate = bDrop ? Easing.Quadratic.In(fTime) : Easing.Exponential.Out(fTime);
            rt.anchoredPosition = Vector3.Lerp(vStart, vTarget, fRate);
            yield return null;
        }
        if (bDrop)
        {
            gameObject.SetActive(false);
        }
    }
}
