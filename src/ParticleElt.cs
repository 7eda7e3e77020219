using System.Collections;
using UnityEngine;

/// <summary>
/// One effect: shown at a position for fLifeTime seconds of game time, then put away for reuse.
/// Playing it again restarts it.
/// </summary>
public class ParticleElt : MonoBehaviour
{
    public float fLifeTime = 1f;

    Coroutine crPlay;

    public void Play(Vector2 vPos)
    {
        transform.position = new Vector3(vPos.x, vPos.y, transform.position.z);
        gameObject.SetActive(true);
        if (crPlay != null)
        {
            StopCoroutine(crPlay);
        }
        crPlay = StartCoroutine(PlayAndHide());
    }

    IEnumerator PlayAndHide()
    {
        yield return new WaitForSeconds(fLifeTime);
        crPlay = null;
        gameObject.SetActive(false);
    }
}
