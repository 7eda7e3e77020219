/*
 * Shows floating combat text. SetUnitText places it 16 units above the given point and restarts
 * the animation. The text then drifts by fMoveX and fMoveY while an eased timer runs from 0 to 1,
 * shrinks from four times its size to normal, and deactivates itself when done.
 */
using System.Collections;
using UnityEngine;

public class BattleText : MonoBehaviour
{
    private Coroutine crShow;

    private Vector2 vDiffPos;

    private Vector2 vOriPos;

    public TextMesh damageTxt;

    private float fMoveY = 32f;

    private float fMoveX = 32f;

    public void SetUnitText(string strText, Vector3 _vPos, Color clText, float _fMoveX, float _fMoveY)
    {
        vOriPos = (transform.position = _vPos);
        vOriPos.y += 16f;
        // A high sorting order keeps the text drawn above other sprites.
        GetComponent<MeshRenderer>().sortingOrder = 10000;
        damageTxt.color = clText;
        damageTxt.text = strText;
        fMoveX = _fMoveX;
        fMoveY = _fMoveY;
        vDiffPos = Vector3.zero;
        gameObject.SetActive(true);
        // Stops any running animation first, so a reused object never runs two animations at once.
        if (crShow != null)
        {
            StopCoroutine(crShow);
        }
        crShow = StartCoroutine(StartTextShow());
    }

    private IEnumerator StartTextShow()
    {
        float fTime = 0f;
        while (true)
        {
            // The step rate 3.6 − 3·fTime falls from 3.6 to 0.6 as fTime nears 1, so the movement
            // slows as it ends.
            fTime = Mathf.Clamp(fTime + Time.deltaTime * (3.6f - fTime * 3f), 0f, 1f);
            vDiffPos.y = fMoveY * fTime;
            vDiffPos.x = fMoveX * fTime;
            Vector3 vRealPos = vOriPos + vDiffPos;
            vRealPos.z = 0f;
            transform.position = vRealPos;
            // Scale is 4 at the start and reaches 1 at fTime 0.75; Max holds it at 1 after that.
            transform.localScale = Vector3.one * Mathf.Max(1f, 4f - fTime * 4f);
            if (fTime >= 1f)
            {
                break;
            }
            yield return null;
        }
        gameObject.SetActive(false);
        yield break;
    }
}
