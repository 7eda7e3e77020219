/*
 * Shows the result of clearing a challenge difficulty and lets the player claim the reward. Init
 * records the key, tier and flags, fills the labels, and starts a looping pulse on the reward
 * button. The button is clickable only when the clear count for that tier is exactly 1. GetReward
 * stops the pulse, locks the button and, on the same condition, shows a reward message; GameOver
 * routes through GetReward first while the reward is still claimable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PopupChallengeClear : UIPage
{
    public Text textNext;
    public Text textName;
    public Text textDiff;
    public Text textClear;
    public Image imgThumb;
    public Button btnReward;

    CALMENO.ChallengeBattleKey eKey;
    int nDiff;
    bool bAlreadyClear;
    bool bReward;

    Coroutine cr;


    protected override void Awake()
    {
        base.Awake();

        textNext.text = BData.GetStrings("UI0161");
    }

    public void Init(CALMENO.ChallengeBattleKey eKey, int nDiff, bool bAlreadyClear = false, bool bReward = false)
    {
        this.eKey = eKey;
        this.nDiff = nDiff;
        this.bAlreadyClear = bAlreadyClear;
        this.bReward = bReward;

        CALMENO.ChallengeBattleData data = BData.GetChallengeBattle(eKey);

        textName.text = data.strName;

        // A tier outside 0 to 3 leaves textDiff with its previous text.
        if (nDiff == 0)
            textDiff.text = BData.GetStrings("UI0348");
        else if (nDiff == 1)
            textDiff.text = BData.GetStrings("UI0349");
        else if (nDiff == 2)
            textDiff.text = BData.GetStrings("UI0192");
        else if (nDiff == 3)
            textDiff.text = BData.GetStrings("ui_legend");

        textClear.text = BData.GetStrings("UI0359");

        imgThumb.sprite = data.thumb;

        btnReward.interactable = GC.GetChallengeBattleClearCnt(eKey, nDiff) == 1;

        // Stopping the old coroutine keeps repeated Init calls from running two pulses on the same
        // button.
        if (cr != null)
            StopCoroutine(cr);


        cr = StartCoroutine(RewardAnimation());
    }

    protected override void Update()
    {
        base.Update();

        // Escape claims the reward here rather than closing the popup.
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            GetReward();
        }
    }

    IEnumerator RewardAnimation()
    {
        float fTime = 0;
        float fRate = 0;
        Vector2 scale = new Vector2(0.15f, 0.15f);

        while (true)
        {
            // Advances at 1.8 per unscaled second, so the pulse runs even when Time.timeScale is
            // 0; each cycle lasts about 0.56 s before fTime wraps to 0.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 1.8f, 1);
            fRate = Easing.Exponential.Out(fTime);

            // Example: at fRate 1 the scale is 1 + 0.15 × sin(1), about 1.126 on both axes.
            btnReward.transform.localScale = Vector2.one + scale * Mathf.Sin(fRate);

            if (fTime == 1)
                fTime = 0;

            yield return null;
        }
    }

    public void GetReward()
    {
        if (cr != null)
            StopCoroutine(cr);

        btnReward.transform.localScale = Vector2.one;
        btnReward.interactable = false;

        CALMENO.ChallengeBattleData data = BData.GetChallengeBattle(eKey);

        if (GC.GetChallengeBattleClearCnt(eKey, nDiff) == 1)
        {
            string strMsg;

            // Only eMaseog and eRebirthStoreItem pick UI0360; every other type, listed or not,
            // picks UI0361, and its [V1] is replaced with the reward description.
            switch (data.listRewardType[nDiff])
            {
                case CALMENO.ItemType.eMaseog:
                case CALMENO.ItemType.eRebirthStoreItem:
                    strMsg = BData.GetStrings("UI0360");
                    break;

                case CALMENO.ItemType.eMWWake:
                case CALMENO.ItemType.eMW:
                case CALMENO.ItemType.eRelic:
                case CALMENO.ItemType.eEquipment:
                case CALMENO.ItemType.eMWBeyond:
                    strMsg = BData.GetStrings("UI0361");
                    break;
                default:
                    strMsg = BData.GetStrings("UI0361");
                    break;
            }

            UIMgr.SetMsg(strMsg.Replace("[V1]", GC.GetChallengeBattleRewardDesc(data, nDiff, bAlreadyClear, bReward)), true);
            btnReward.interactable = false;
        }
    }

    public void GameOver()
    {
        // While the reward is claimable, the first call claims it and returns; a later call opens
        // PopupGameOver.
        if (btnReward.interactable == true)
        {
            GetReward();
            return;
        }

        PopupGameOver page = UIMgr.AddPage("PopupGameOver") as PopupGameOver;
        page.Init(true);
    }
}
