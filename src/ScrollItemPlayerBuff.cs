/*
 * One buff icon with its count and an optional pick mark, filled by Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemPlayerBuff : MonoBehaviour
{
    public Image imgBuffIcon;
    public Text textBuffCnt;
    public Image imgPick;

    public BuffKey eKey;

    public void Refresh(BuffKey eKey, long nCnt, bool bPick = false)
    {
        // Keys missing from BData.dictBuff return early and leave the item's active state and
        // contents unchanged.
        if (BData.dictBuff.ContainsKey(eKey) == false)
        {
            return;
        }

        gameObject.SetActive(true);

        this.eKey = eKey;

        imgBuffIcon.sprite = BData.GetBuff(eKey).icon;

        textBuffCnt.text = nCnt.ToString("N0");

        imgPick.gameObject.SetActive(bPick);
    }

}
