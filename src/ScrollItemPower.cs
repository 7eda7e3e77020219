/*
 * Power icon slot: stores the key, shows the power's sprite from BData, and shows a lock overlay
 * when bLock is true.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemPower : MonoBehaviour
{
    public Image imgThumb;
    public Image imgFrame;
    public Image imgLock;

    public PowerKey eKey;

    public void InitItem(PowerKey _eKey, bool bLock)
    {
        eKey = _eKey;

        imgThumb.sprite = BData.GetPower(eKey).sprite;

        imgLock.gameObject.SetActive(bLock);

        gameObject.SetActive(true);
    }
}
