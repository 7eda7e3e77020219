/*
 * A slot in the defence page's monster list. ItemActive shows it as an empty placeholder; InitItem
 * binds a PlayerMonsterData and shows its icon. Selecting the slot through SetBattleDisposition or
 * isClick tells pageDefence which position and card to show, and plays a short grow animation.
 * Clearing isClick restores normal size at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemPlayerMonster : MonoBehaviour
{
    public Image imgGetNew;
    public Text txtMonName;
    public Text txtMonDesc;
    public Text txtRecoverCost;
    public Text txtBattleSet;
    public Image imgMonIcon;
    public Image imgChk;
    public Image imgFrame;
    public Button btnRecover;
    public Button btnSetBattle;

    [HideInInspector]
    public PlayerMonsterData data;

    public RectTransform rtTransform;

    public int pos;
    bool bClickFlag = false;

    Coroutine cr;

    public void ItemActive()
    {
        gameObject.SetActive(true);
        imgMonIcon.gameObject.SetActive(false);
        imgFrame.gameObject.SetActive(false);
    }
    public void InitItem(PlayerMonsterData _data, int _pos)
    {
        pos = _pos;

        data = _data;

        imgMonIcon.gameObject.SetActive(true);
        if (imgFrame != null)
        {
            imgFrame.gameObject.SetActive(true);
        }

        imgMonIcon.sprite = BData.GetUnit(data.sID).imgIcon;
        // The new marker appears only for monsters whose nGetDay equals GC.nRefDay.
        if (imgGetNew != null) imgGetNew.gameObject.SetActive(data.nGetDay == (int)GC.nRefDay);

        gameObject.SetActive(true);
    }

    public void SetBattleDisposition(bool bRefresh)
    {
        // Records this slot's position on pageDefence, then selects it. bRefresh also asks
        // pageDefence to re-sort the batch list.
        pageDefence.obj.nSelectBatchMonsterPos = pos;
        isClick = true;
        if (bRefresh)
        {
            pageDefence.obj.RefreshBatchMonsterListSort(true);
        }
    }
    public bool isClick
    {
        get
        {
            return bClickFlag;
        }
        set
        {
            // Any running animation is stopped first. A true value updates the left card every
            // time, but the animation starts only when the flag actually changed and the object is
            // active in the hierarchy, because Unity cannot start coroutines on inactive objects.
            bool bSkip = bClickFlag == value;
            bClickFlag = value;

            if (cr != null)
            {
                StopCoroutine(cr);
            }

            if (bClickFlag)
            {
                pageDefence.obj.SettingLeftCard(ItemType.ePlayerMonster, data);
                if (gameObject.activeInHierarchy && !bSkip)
                {
                    cr = StartCoroutine(ClickAni(value));
                }
            }
            else
            {
                rtTransform.localScale = Vector2.one;
            }
        }
    }
    IEnumerator ClickAni(bool bClick)
    {
        float fTime = 0f;
        float fSize = 0f;
        float fPlus = 0.2f;
        while (true)
        {
            // fTime advances ten times faster than real time, so at 60 fps it reaches 1 after six
            // frames, about 0.1 s. The scale eases from 1 to 1.2 when selecting, or from 1.2 to 1
            // otherwise.
            fTime = Mathf.Min(1f, fTime + Time.deltaTime * 10f);
            if (bClick)
            {
                fSize = 1f + Easing.Exponential.Out(fTime) * (fPlus);
            }
            else
            {
                fSize = 1f + fPlus - Easing.Exponential.Out(fTime) * (fPlus);
            }

            rtTransform.localScale = Vector2.one * fSize;
            if (fTime >= 1f)
            {
                break;
            }
            yield return null;
        }
        // The final scale is set exactly, whatever the last eased value was.
        if (bClick)
        {
            rtTransform.localScale = Vector2.one * (1f + fPlus);
        }
        else
        {
            rtTransform.localScale = Vector2.one;
        }
    }
}
