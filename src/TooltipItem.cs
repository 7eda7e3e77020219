using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a tooltip: a title and its description.
/// </summary>
public class TooltipItem : MonoBehaviour
{
    public Text textTitle;
    public Text textDesc;

    public void InitTooltipItem(string strTitle, string strDesc)
    {
        textTitle.text = strTitle;
        textTitle.gameObject.SetActive(!string.IsNullOrEmpty(strTitle));
        textDesc.text = strDesc;
        textDesc.gameObject.SetActive(!string.IsNullOrEmpty(strDesc));
        gameObject.SetActive(true);
    }
}
