using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The alert banner of the defence page (its AlertBox and BossAlertBox): a title and a line of
/// text that stay for fShowTime seconds, or until tapped when bWait is set.
/// </summary>
public class BossAlertBox : MonoBehaviour
{
    public Text textTitle;
    public Text textDesc;
    public float fShowTime = 2f;

    Coroutine crShow;

    public void InitAlert(string strTitle, string strDesc, bool bWait = false)
    {
        textTitle.text = strTitle;
        textDesc.text = strDesc;
        textDesc.gameObject.SetActive(!string.IsNullOrEmpty(strDesc));
        gameObject.SetActive(true);
        transform.SetAsLastSibling();

        if (crShow != null)
        {
            StopCoroutine(crShow);
            crShow = null;
        }
        if (!bWait)
        {
            crShow = StartCoroutine(HideLater());
        }
    }

    IEnumerator HideLater()
    {
        yield return new WaitForSeconds(fShowTime);
        crShow = null;
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        gameObject.SetActive(false);
    }
}
