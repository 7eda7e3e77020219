/*
 * Drives a popup for one challenge battle where the player picks one of four difficulty tiers
 * (index 0 to 3), or where a single chosen tier is shown read-only. Init fills the shared header,
 * lock icons and check marks from the player's clear state. It also stores the key and tier in
 * fields that every later handler reads. InitSelectChallenge and InitViewChallenge both call Init
 * first and then switch between the selectable and the view layout. The four Select methods
 * highlight one tier and refresh both description texts, and SelectChallenge closes the popup and
 * passes the key and tier to pageTitle.obj.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupChallengeBattle : UIPage
{
    /// <summary>
    /// Set by Init; every Select method, RefreshDiffDesc and ViewDifficult look up data with this
    /// key, so Init must run before any of them.
    /// </summary>
    CALMENO.ChallengeBattleKey eChallengeKey;

    public Text textChallengeName;
    public Image imgChallengeThumb;
    public Text textSelect;
    public RectTransform rtSelect;
    public RectTransform rtCancel;
    public Text textCancel;
    public GameObject goXMark;

    [HeaderAttribute("Easy")]
    public Button btnEasy;
    public Image imgEasyFrame;
    public Image imgEasyBg;
    public RectTransform rtEasy;
    public GameObject goEasyInner;
    public GameObject goEasyChk;
    public Text textEasyTitle;
    public RectTransform rtEasyTitle;

    [HeaderAttribute("Normal")]
    public Button btnNormal;
    public Image imgNormalFrame;
    public Image imgNormalBg;
    public RectTransform rtNormal;
    public GameObject goNormalInner;
    public GameObject goNormalChk;
    public Text textNormalTitle;
    public RectTransform rtNormalTitle;
    public Image imgNormalCheckBox;
    public GameObject goNormalLock;

    [HeaderAttribute("Hard")]
    public Button btnHard;
    public Image imgHardFrame;
    public Image imgHardBg;
    public RectTransform rtHard;
    public GameObject goHardInner;
    public GameObject goHardChk;
    public Text textHardTitle;
    public RectTransform rtHardTitle;
    public Image imgHardCheckBox;
    public GameObject goHardLock;

    [HeaderAttribute("Legend")]
    public Button btnLegend;
    public Image imgLegendFrame;
    public Image imgLegendBg;
    public RectTransform rtLegend;
    public GameObject goLegendInner;
    public GameObject goLegendChk;
    public Text textLegendTitle;
    public RectTransform rtLegendTitle;
    public Image imgLegendCheckBox;
    public GameObject goLegendLock;

    [HeaderAttribute("Hero Upgrade Card")]
    public GameObject goHeroUpgrade;

    [HeaderAttribute("Desc")]
    public Text textChallengeStatDiff;
    public Text textChallengeStatDesc;


    /// <summary>
    /// Selected tier index from 0 to 3, with -1 meaning no tier is selected; SelectChallenge does
    /// nothing while it is negative.
    /// </summary>
    int nSelectDiff = -1;


    protected override void Awake()
    {
        base.Awake();

        // Localized labels are set once here, before either Init method runs.
        textSelect.text = BData.GetStrings("UI0101");
        textEasyTitle.text = BData.GetStrings("UI0348");
        textNormalTitle.text = BData.GetStrings("UI0349");
        textHardTitle.text = BData.GetStrings("UI0192");
        textLegendTitle.text = BData.GetStrings("ui_legend");
        textCancel.text = BData.GetStrings("UI0333");
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // Escape closes the popup only while it is the focused page, so a page stacked above it
        // keeps the key.
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    /// <summary>
    /// Shared setup for both modes; it stores the tier as passed, without the clear check that the
    /// Select methods apply.
    /// </summary>
    void Init(CALMENO.ChallengeBattleKey eKey, int nSelectDiff)
    {
        eChallengeKey = eKey;
        this.nSelectDiff = nSelectDiff;

        CALMENO.ChallengeBattleData data = BData.GetChallengeBattle(eKey);
        CALMENO.PlayerChallengeBattle playerChallenge = GC.GetPlayerChallengeBattle(eKey);

        textChallengeName.text = data.strName;
        imgChallengeThumb.sprite = data.thumb;
        textChallengeStatDiff.text = GC.GetChallengeBattleDiffiDesc(data.eKey, nSelectDiff);
        // The width follows the text's preferred width so the box fits the difficulty string.
        textChallengeStatDiff.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textChallengeStatDiff.preferredWidth);

        // The four flags feed two rules below: a tier's lock uses the flag one index lower, while
        // its check mark and inner content use its own index; Easy has no lock at all.
        bool bNormalClear = GC.CheckChallengeBattleClear(playerChallenge, 0);
        bool bHardClear = GC.CheckChallengeBattleClear(playerChallenge, 1);
        bool bLegendClear = GC.CheckChallengeBattleClear(playerChallenge, 2);
        bool bSuperHardClear = GC.CheckChallengeBattleClear(playerChallenge, 3);

        if (bNormalClear == false)
        {
            goNormalLock.SetActive(true);
            imgNormalCheckBox.enabled = false;
        }
        else
        {
            goNormalLock.SetActive(false);
            imgNormalCheckBox.enabled = true;
        }

        if (bHardClear == false)
        {
            goHardLock.SetActive(true);
            imgHardCheckBox.enabled = false;
        }
        else
        {
            goHardLock.SetActive(false);
            imgHardCheckBox.enabled = true;
        }

        if (bLegendClear == false)
        {
            goLegendLock.SetActive(true);
            imgLegendCheckBox.enabled = false;
        }
        else
        {
            goLegendLock.SetActive(false);
            imgLegendCheckBox.enabled = true;
        }

        // Example: with indices 0 and 1 cleared, Easy and Normal show check marks, Hard shows none
        // but is unlocked, and Legend stays locked.
        goEasyChk.SetActive(bNormalClear);
        goEasyInner.SetActive(bNormalClear);
        goNormalChk.SetActive(bHardClear);
        goNormalInner.SetActive(bHardClear);
        goHardChk.SetActive(bLegendClear);
        goHardInner.SetActive(bLegendClear);
        goLegendChk.SetActive(bSuperHardClear);
        goLegendInner.SetActive(bSuperHardClear);
    }

    /// <summary>
    /// Selectable mode; with the default of -1 no tier is highlighted, and SelectChallenge returns
    /// early until a Select method sets the tier.
    /// </summary>
    public void InitSelectChallenge(CALMENO.ChallengeBattleKey eKey, int nSelectDiff = -1)
    {
        Init(eKey, nSelectDiff);

        // All four buttons are re-enabled here because InitViewChallenge disables them, so each
        // mode sets this state explicitly.
        btnEasy.enabled = true;
        btnNormal.enabled = true;
        btnHard.enabled = true;
        btnLegend.enabled = true;

        rtEasy.gameObject.SetActive(true);
        rtNormal.gameObject.SetActive(true);
        rtHard.gameObject.SetActive(true);
        rtLegend.gameObject.SetActive(true);
        goHeroUpgrade.gameObject.SetActive(false);

        rtSelect.gameObject.SetActive(true);
        rtCancel.gameObject.SetActive(true);
        goXMark.SetActive(false);

        // A tier outside 0 to 3 matches no branch, so nothing is highlighted.
        if (nSelectDiff == 0)
            SelectEasy();
        else if (nSelectDiff == 1)
            SelectNormal();
        else if (nSelectDiff == 2)
            SelectHard();
        else if (nSelectDiff == 3)
            SelectLegend();

        // The height is taken from preferredHeight after the newline is appended, so the measured
        // size includes it.
        textChallengeStatDesc.text = GC.GetChallengeBattleDesc(eKey, nSelectDiff) + "\n";
        textChallengeStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeStatDesc.preferredHeight);
    }

    /// <summary>
    /// Read-only mode: buttons are disabled so taps do nothing, Select and Cancel are hidden in
    /// favour of the X mark, and only the chosen tier's button stays visible.
    /// </summary>
    public void InitViewChallenge(CALMENO.ChallengeBattleKey eKey, int nSelectDiff)
    {
        Init(eKey, nSelectDiff);

        btnEasy.enabled = false;
        btnNormal.enabled = false;
        btnHard.enabled = false;
        btnLegend.enabled = false;

        // The hero upgrade card appears only here, and only when GC.current.dictHeroUpgrade has
        // entries; selection mode always hides it.
        goHeroUpgrade.gameObject.SetActive(GC.current.dictHeroUpgrade.Count > 0);

        rtSelect.gameObject.SetActive(false);
        rtCancel.gameObject.SetActive(false);
        goXMark.SetActive(true);

        // The Select methods still apply their clear check here, while the other three buttons are
        // hidden either way.
        if (nSelectDiff == 0)
        {
            SelectEasy();
            btnHard.gameObject.SetActive(false);
            btnNormal.gameObject.SetActive(false);
            btnLegend.gameObject.SetActive(false);
        }
        else if (nSelectDiff == 1)
        {
            SelectNormal();
            btnHard.gameObject.SetActive(false);
            btnEasy.gameObject.SetActive(false);
            btnLegend.gameObject.SetActive(false);
        }
        else if (nSelectDiff == 2)
        {
            SelectHard();
            btnNormal.gameObject.SetActive(false);
            btnEasy.gameObject.SetActive(false);
            btnLegend.gameObject.SetActive(false);
        }
        else if (nSelectDiff == 3)
        {
            SelectLegend();
            btnNormal.gameObject.SetActive(false);
            btnEasy.gameObject.SetActive(false);
            btnHard.gameObject.SetActive(false);
        }
        textChallengeStatDesc.text = GC.GetChallengeBattleDesc(eKey, nSelectDiff) + "\n";
        textChallengeStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeStatDesc.preferredHeight);
    }

    /// <summary>
    /// Easy has no clear check. Each Select method gives its own tier a background with alpha 0.7,
    /// makes the other three backgrounds fully transparent, and sets the chosen frame to opaque
    /// black and the rest to gray.
    /// </summary>
    public void SelectEasy()
    {
        imgEasyBg.color = new Color(0.003921569f, 0.6f, 0.2745098f, 0.7f);
        imgNormalBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);
        imgHardBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);
        imgLegendBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);

        imgEasyFrame.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 1f);
        imgNormalFrame.color = Color.gray;
        imgHardFrame.color = Color.gray;
        imgLegendFrame.color = Color.gray;

        nSelectDiff = 0;

        // RefreshDiffDesc must come after the assignment, since it reads nSelectDiff.
        RefreshDiffDesc();
        textChallengeStatDesc.text = GC.GetChallengeBattleDesc(eChallengeKey, nSelectDiff) + "\n";
        textChallengeStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeStatDesc.preferredHeight);
    }

    public void SelectNormal()
    {
        // Normal needs index 0 cleared; otherwise the message is shown and the highlight and
        // nSelectDiff stay as they were.
        if (GC.CheckChallengeBattleClear(eChallengeKey, 0) == false)
        {
            UIMgr.SetMsg(BData.GetStrings("UI0364"), true);
            return;
        }

        imgEasyBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);
        imgNormalBg.color = new Color(255f / 255f, 174f / 255f, 0f / 255f, 0.7f);
        imgHardBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);
        imgLegendBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);

        imgEasyFrame.color = Color.gray;
        imgNormalFrame.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 1f);
        imgHardFrame.color = Color.gray;
        imgLegendFrame.color = Color.gray;

        nSelectDiff = 1;

        RefreshDiffDesc();
        textChallengeStatDesc.text = GC.GetChallengeBattleDesc(eChallengeKey, nSelectDiff) + "\n";
        textChallengeStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeStatDesc.preferredHeight);
    }

    public void SelectHard()
    {
        // Hard is checked against index 1, the same flag that drives Hard's lock in Init.
        if (GC.CheckChallengeBattleClear(eChallengeKey, 1) == false)
        {
            UIMgr.SetMsg(BData.GetStrings("UI0364"), true);
            return;
        }

        imgEasyBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);
        imgNormalBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);
        imgHardBg.color = new Color(255f / 255f, 0f / 255f, 0.141176477f, 0.7f);
        imgLegendBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);

        imgEasyFrame.color = Color.gray;
        imgNormalFrame.color = Color.gray;
        imgHardFrame.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 1f);
        imgLegendFrame.color = Color.gray;

        nSelectDiff = 2;

        RefreshDiffDesc();
        textChallengeStatDesc.text = GC.GetChallengeBattleDesc(eChallengeKey, nSelectDiff) + "\n";
        textChallengeStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeStatDesc.preferredHeight);
    }

    public void SelectLegend()
    {
        // Legend is checked against index 2, the same flag that drives Legend's lock in Init.
        if (GC.CheckChallengeBattleClear(eChallengeKey, 2) == false)
        {
            UIMgr.SetMsg(BData.GetStrings("UI0364"), true);
            return;
        }


        imgEasyBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);
        imgNormalBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);
        imgHardBg.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 0f);
        imgLegendBg.color = new Color(104f / 255f, 0f / 255f, 255f / 255f, 0.7f);

        imgEasyFrame.color = Color.gray;
        imgNormalFrame.color = Color.gray;
        imgHardFrame.color = Color.gray;
        imgLegendFrame.color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 1f);

        nSelectDiff = 3;

        RefreshDiffDesc();
        textChallengeStatDesc.text = GC.GetChallengeBattleDesc(eChallengeKey, nSelectDiff) + "\n";
        textChallengeStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeStatDesc.preferredHeight);
    }

    /// <summary>
    /// Reads eChallengeKey and nSelectDiff, so it reflects the tier last stored.
    /// </summary>
    public void RefreshDiffDesc()
    {
        textChallengeStatDiff.text = GC.GetChallengeBattleDiffiDesc(eChallengeKey, nSelectDiff);
        textChallengeStatDiff.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textChallengeStatDiff.preferredWidth);
    }

    public void SelectChallenge()
    {
        if (nSelectDiff < 0)
            return;

        // The popup is removed before the choice is forwarded; if pageTitle.obj is null, nothing
        // happens and the popup stays open.
        if (pageTitle.obj != null)
        {
            UIMgr.RemoveTop();
            pageTitle.obj.SelectChallenge(eChallengeKey, nSelectDiff);
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }

    public void ViewDifficult()
    {
        // Needs nSelectDiff of 0 or more, since the value indexes listDifficult directly.
        PopupDifficult page = UIMgr.AddPage("PopupDifficult") as PopupDifficult;
        page.Init(BData.GetChallengeBattle(eChallengeKey).listDifficult[nSelectDiff], false);
    }

    public void OnClickHeroUpgrade()
    {
        UIMgr.AddPage("PopupHeroUpgrade");
    }
}
