using System.Collections;
using CALMENO;
using UnityEngine;

/// <summary>
/// Pooled floating text over a unit when a buff is gained or lost: the buff name with its new
/// stack count, green for a buff and red for a debuff. It rises, fades and puts itself away.
/// </summary>
public class BuffText : MonoBehaviour
{
    public TextMesh textBuff;
    public SpriteRenderer srIcon;

    private float fMoveY = 24f;

    private Coroutine crShow;

    public void SetBuffText(BuffKey eKey, bool bAdd, int nTotal, Vector3 vPos)
    {
        textBuff.text = (bAdd ? "+" : "-") + BData.GetBuff(eKey).strName + (nTotal > 0 ? " " + nTotal.ToString("N0") : string.Empty);
        textBuff.color = BData.IsDebuff(eKey) ? new Color(1f, 0.3f, 0.3f) : new Color(0.3f, 1f, 0.3f);
        srIcon.sprite = ResourceMgr.GetBuffIcon(BData.GetBuff(eKey).strReplace.Replace("[", string.Empty).Replace("]", string.Empty));
        transform.position = new Vector3(vPos.x, vPos.y, 0f);
        gameObject.SetActive(true);
        if (crShow != null)
        {
            StopCoroutine(crShow);
        }
        crShow = StartCoroutine(StartTextShow(transform.position));
    }

    private IEnumerator StartTextShow(Vector3 vOriPos)
    {
        float fTime = 0f;
        Color clText = textBuff.color;
        while (true)
        {
            // About 0.8 s; the fade starts halfway up.
            fTime = Mathf.Min(1f, fTime + Time.deltaTime * 1.25f);
            transform.position = vOriPos + new Vector3(0f, fMoveY * Easing.Exponential.Out(fTime), 0f);
            clText.a = Mathf.Clamp(2f - fTime * 2f, 0f, 1f);
            textBuff.color = clText;
            if (fTime >= 1f)
            {
                break;
            }
            yield return null;
        }
        crShow = null;
        gameObject.SetActive(false);
    }
}
