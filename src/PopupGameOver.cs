/*
 * Shows the end-of-run result popup, applies the run's rewards and then leads the player back to
 * the title scene. Init turns GC.uGameOverPT into a total and fills the result rows. It then calls
 * Beyond or Normal to add exp to one track, adds the total to the user rebirth track, measures the
 * change in GC.uMaseog, completes quests and saves. A StateManager walks the panels in order:
 * battle result, then beyond result on beyond runs, then player info, then rebirth; GoToTitle
 * moves forward, OnBack moves back and SetPanel starts the matching fill coroutines. Result rows,
 * maseog items and message boxes are pooled by reusing inactive GameObjects.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class PopupGameOver : UIPage
{
    /// <summary>
    /// Orders the panels; it is created in Awake but only filled by InitState, so GoToTitle and
    /// OnBack check isInit before reading any state from it.
    /// </summary>
    private StateManager stateMgr;

    /// <summary>
    /// InitState puts these steps in the order eBattleInfo, eBeyondInfo (beyond runs only),
    /// ePlayerInfo, eRebirth, so the enum order is not the display order.
    /// </summary>
    public enum State
    {
        eBattleInfo,
        ePlayerInfo,
        eRebirth,
        eBeyondInfo
    }

    /// <summary>
    /// Set in Awake to the most recently awakened instance.
    /// </summary>
    public static PopupGameOver single;

    public RectTransform rt;
    public RectTransform rtPopup;
    public GameObject goBattleInfo;
    public GameObject goMWInfo;
    public GameObject goBeyondBattleInfo;

    public Text txtBtn;
    public Text textBack;
    [Header("Game Result")]
    public List<ScrollItemGameOver> listItem = new List<ScrollItemGameOver>();
    public Text txtTotalDesc;
    public Text txtTotalPt;
    /// <summary>
    /// Run total after the challenge multiplier and the optional int clamp; it feeds the
    /// leaderboard, the mawang exp in Normal and the user rebirth exp.
    /// </summary>
    private ObscuredLong uTotalPt;

    [Header("Beyond Result")]
    public List<ScrollItemGameOver> listBeyondItem = new List<ScrollItemGameOver>();
    public Text txtBeyondTotalDesc;
    public Text txtBeyondTotalPt;
    /// <summary>
    /// Read from GC.uBeyondPT in Beyond and added, after the purchase factor, to GC.uUserBeyondExp.
    /// </summary>
    private ObscuredLong uBeyondTotalPt;

    /// <summary>
    /// Both flags are set when a fill coroutine finishes or is skipped in GoToTitle; while either
    /// is false on ePlayerInfo, GoToTitle skips the animation instead of advancing.
    /// </summary>
    private bool bBeyondLevelUpAniEnd;
    private bool bPlayerLevelUpAniEnd;

    private bool bUserRebirthLvUp
    {
        get
        {
            return nUserRebirthLvUp > 0;
        }
    }

    public Text txtUserRebirthTitle;
    /// <summary>
    /// Fraction of the next user rebirth level already reached after all level-ups, e.g. 50 exp
    /// against a need of 200 gives 0.25.
    /// </summary>
    private float fUserRebirthExpCalc;
    /// <summary>
    /// Number of user rebirth levels Init gained; it sets how many full bar sweeps run and how fast
    /// they go.
    /// </summary>
    private int nUserRebirthLvUp;
    public Text textPlayerRebirthExp;
    public Image imgPlayerRebirthExp;

    public ScrollRect srMaseog;
    public ScrollItemMaseog itemTotalMaseog;
    public List<ScrollItemMaseog> listMaseog = new List<ScrollItemMaseog>();
    /// <summary>
    /// GC.uMaseog after the user level-ups minus the value before them, cast to int;
    /// PlayerRebirthLevelUp and GoToTitle hand it out in chunks of at most 10.
    /// </summary>
    private int uDifMaseog;
    /// <summary>
    /// Returns the first inactive entry of listMaseog, or clones listMaseog[0] under the same
    /// parent with a reset transform and appends it. The getter does not activate the item it
    /// returns.
    /// </summary>
    private ScrollItemMaseog nextMaseog
    {
        get
        {
            for (int i = 0; i < listMaseog.Count; i++)
            {
                if (!listMaseog[i].gameObject.activeSelf)
                {
                    return listMaseog[i];
                }
            }

            // 리스트 늘리고 리턴하기
            var obj = Instantiate(listMaseog[0].gameObject);
            obj.transform.SetParent(listMaseog[0].transform.parent);
            obj.transform.localScale = Vector2.one;
            obj.transform.localPosition = Vector2.zero;
            obj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            var newitem = obj.GetComponent<ScrollItemMaseog>();
            listMaseog.Add(newitem);

            return newitem;
        }
    }


    /// <summary>
    /// Each key is used twice: as a point key for GC.GetPt and as a string id for BData.GetStrings.
    /// Init's loop stops at Length - 1, so the last key never gets a row.
    /// </summary>
    private string[] aryPtDesc = new string[]
    {
        "UI0107",
        "UI0108",
        "UI0109",
        "ui_boss_clear",
        "UI0110",
        "UI0111",
        "UI0112",
        "UI0113",
        "UI0164",
        "UI0165",
        "UI0166",
        "UI0167",
        "UI0307",
        "UI0168",
    };

    /// <summary>
    /// The same two roles for the beyond rows filled in Beyond; that loop reads every entry.
    /// </summary>
    private string[] aryBeyondPtDesc = new string[] {
        "UI0109",
        "ui_hero_upgrade_card_count"
    };

    [Header("Mawang Rebirth")]
    public Image imgMW;
    public Animator aniMW;
    public GameObject goBeyondDetailInfo;
    public Text textBeyondExp;
    public Image imgBeyondExp;
    public Text textBeyondDesc;
    public Text txtBeyondName;

    public GameObject goMWDetailInfo;
    public Text textMWExp;
    public Image imgMWExp;
    public Button btnReirth;
    public GameObject goBack;

    public Text textMWRebirthDesc;
    public Text txtName;

    /// <summary>
    /// Start level, end level and end exp of whichever track Init chose (beyond or mawang rebirth),
    /// shared by the labels and the fill coroutines. fCalcPer is the end exp divided by the need
    /// for the end level.
    /// </summary>
    private int nBottomDefLv;
    private int nBottomCalcLv;
    private long nBottomCalcExp;
    private float fCalcPer;
    /// <summary>
    /// True when that track gained at least one level; it drives the unlock list and the
    /// congratulation popup.
    /// </summary>
    private bool bCongra
    {
        get
        {
            return nBottomCalcLv > nBottomDefLv;
        }
    }

    [Header("Beyond Rebirth")]
    private bool bDefBeyond;

    private float fMaseogTime = 0f;

    /// <summary>
    /// Handles kept so SetPanel and GoToTitle can stop the fills; crMWRebirthLevelUp holds either
    /// the mawang fill or the beyond fill.
    /// </summary>
    private Coroutine crPlayerRebirthLevelUp;
    private Coroutine crMWRebirthLevelUp;

    private Vector2 vMaseogAni = new Vector2(0.1f, 0.1f);
    private Vector2 vMaseogAni2 = new Vector2(0.3f, 0.3f);
    private int nTouchCnt = -1;

    [Header("Player Rebirth")]
    private List<string> listNowBeyondMW = new List<string>();

    /// <summary>
    /// Maseog items handed out, in order, by the player fill or by the skip path; Rebirth animates
    /// them from last to first.
    /// </summary>
    private List<ScrollItemMaseog> listOpenMaseog = new List<ScrollItemMaseog>();

    /// <summary>
    /// One entry per mawang level gained in Normal, passed to the congratulation popup.
    /// </summary>
    private List<string> listUnlockStr = new List<string>();

    /// <summary>
    /// Hides the back button and both detail panels, so only the panel that Beyond or Normal turns
    /// on is shown. It also creates the StateManager that InitState fills later.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        PopupGameOver.single = this;

        // 텍스트
        this.txtBtn.text = BData.GetStrings("UI0161");
        this.textBack.text = BData.GetStrings("UI0203");

        this.goBack.SetActive(false);
        this.goMWDetailInfo.SetActive(false);
        this.goBeyondDetailInfo.SetActive(false);
        this.stateMgr = new StateManager();
    }

    private Coroutine coOpeningMessages;
    private bool isPlayingMessage = false;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Empties the shared message queue so no content from earlier is shown in this popup.
        GC.listWaitMessage.Clear();
    }

    /// <summary>
    /// Changes saved progress (exp, levels, quests, clear difficulty) and saves it. Calling it
    /// twice adds the total to GC.nUserRebirthExp twice.
    /// </summary>
    public void Init(bool bChallengeClear = false)
    {
        Time.timeScale = 1f;
        // Both flags are reset so GoToTitle's skip logic applies to this run's animations.
        this.bPlayerLevelUpAniEnd = false;
        this.bBeyondLevelUpAniEnd = false;

        UIMgr.PlaySoundOneShot("mawangDead");
        UIMgr.StopMusic();
        GC.current.bActive = false;

        this.uTotalPt = GC.uGameOverPT;
        // The total is multiplied by the challenge bonus only when bChallengeClear is true and GC
        // reports the challenge cleared; otherwise it is multiplied by 1. For example, 1000 points
        // with a bonus of 1.5 give 1500, and the cast drops any fraction.
        this.uTotalPt = (long)(this.uTotalPt * (bChallengeClear && GC.CheckChallengeBattleClear(GC.current.eChallengeBatteKey, GC.current.nChallengeBattleDiff) ? GC.GetChallengeBattleExpBonus(GC.current.nChallengeBattleDiff) : 1f));

        // Unless the unlimited-score flag is set, the total is capped at int.MaxValue
        // (2147483647).
        if (GC.GetBool(CALMENO.ValueKey.eScoreUnlimitFromIntMaximum) == false)
        {
            if (this.uTotalPt > 2147483647L)
            {
                this.uTotalPt = 2147483647;
            }
        }

        this.txtTotalDesc.text = BData.GetStrings("UI0114");
        this.txtTotalPt.text = this.uTotalPt.ToString("N0");

        // 정수 적용
        GPGSMgr.single.ReportLeaderBoard(GC.current.eMawang, GC.current.eChallengeBatteKey, GC.nDifficult, this.uTotalPt);

        // 변신화장 썸네일
        if (GC.current.dataMW.eSkinKey == CALMENO.UnitSkinKey.eNone || GC.IsSkinMatch(GC.current.dataMW.eSkinKey, GC.current.dataMW.sID) == false)
        {
            this.imgMW.sprite = BData.GetUnit(GC.current.dataMW.sID).imgIdle;
            this.aniMW.runtimeAnimatorController = ResourceMgr.GetUnitController(BData.GetUnit(GC.current.dataMW.sID).strController + "_UI");
        }
        else
        {
            this.imgMW.sprite = BData.GetUnitSkinData(GC.current.dataMW.eSkinKey).imgIdle;
            var skinData = BData.GetUnitSkinData(GC.current.dataMW.eSkinKey);
            this.aniMW.runtimeAnimatorController = ResourceMgr.GetUnitController(skinData.strController + "_UI");
        }

        // 게임 오버 정볼르 설정
        for (int i = 0; i < this.aryPtDesc.Length - 1; i++)
        {
            long nVal = GC.GetPt(this.aryPtDesc[i]);
            Debug.Log(this.aryPtDesc[i] + " / " + nVal);
            if (nVal <= 0)
            {
                continue;
            }

            ScrollItemGameOver item = GetItem();
            item.InitItem(BData.GetStrings(this.aryPtDesc[i]), nVal);
        }

        this.nTouchCnt = -1;

        this.bDefBeyond = GC.dataRebirth.isBeyond;
        // Raises GC.nClearDiff to the next difficulty only when this run was at or above the
        // current value and reached day 100.
        if (GC.nDifficult >= GC.nClearDiff)
        {
            if (GC.current.nDay >= 100)
            {
                GC.nClearDiff = GC.nDifficult + 1;
            }
        }

        // 보상 재화 적용
        if (bDefBeyond)
        {
            Beyond(bChallengeClear);
        }
        else
        {
            Normal(bChallengeClear);
        }

        // 유저 레벨업 데이터 초기화
        int nDefLv = GC.nUserRebirthLv;
        long nDefMaseog = GC.uMaseog;

        // 유저 레벨업
        GC.nUserRebirthExp += uTotalPt;
        // Levels up while the exp covers the need for the current level. When BData has no locked
        // relics, rooms or monsters left, it stops early and keeps the extra exp. At
        // GC.nMaxRebirthLv it sets the exp to exactly the need.
        while (GC.nUserRebirthExp >= GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv))
        {
            if (BData.listLockRelic.Count == 0 && BData.listLockRoom.Count == 0 && BData.listLockMonster.Count == 0)
            {
                // 더이상 개방할 해금 요소가 없다면 경험치 계산 그만 
                break;
            }

            if (GC.nUserRebirthLv >= GC.nMaxRebirthLv)
            {
                // 경험치 가득 차지해버림
                GC.nUserRebirthExp = GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv);
                break;
            }
            GC.LevelUpUserRebirth();
        }
        // Hides every pooled maseog item so the player fill starts from an empty strip.
        for (int i = 0; i < this.listMaseog.Count; i++)
        {
            this.listMaseog[i].gameObject.SetActive(false);
        }

        this.uDifMaseog = (int)(GC.uMaseog - nDefMaseog);
        this.itemTotalMaseog.Init(0, true);

        this.nUserRebirthLvUp = GC.nUserRebirthLv - nDefLv;
        // The title already shows the final level with +0, and the fills raise the +n as the bars
        // complete. Labels show the stored level plus 1.
        this.txtUserRebirthTitle.text = BData.GetStrings("UI0019") + " Lv." + (GC.nUserRebirthLv + 1).ToString("N0") + " <color=orange>(+0)</color>";
        // E.g. 50 exp against a need of 200 gives 0.25, which P0 formats as 25%.
        this.fUserRebirthExpCalc = (GC.nUserRebirthExp * 1f) / (GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv));
        this.textPlayerRebirthExp.text = "+" + this.uTotalPt.ToString("N0") + " (" + ((GC.nUserRebirthExp * 1f) / GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv)).ToString("P0") + ")";

        // 환생 퀘스트 업데이트
        GC.CompleteQuest(CALMENO.QuestType.eLilithRebirthLv);
        GC.CompleteQuest(CALMENO.QuestType.eElizabethRebirthLv);
        GC.CompleteQuest(CALMENO.QuestType.eRebeccaRebirthLv);
        GC.CompleteQuest(CALMENO.QuestType.eEmmaRebirthLv);
        GC.CompleteQuest(CALMENO.QuestType.eTaniaRebirthLv);
        GC.CompleteQuest(CALMENO.QuestType.eFloriaRebirthLv);
        GC.CompleteQuest(CALMENO.QuestType.eMaryElleRebirthLv);

        // Every quest not yet at its last step (step below listMax.Count) gets one CompleteQuest
        // call when GC.CheckQuest returns 1 or more.
        List<CALMENO.QuestData> listQuest = new List<CALMENO.QuestData>(BData.dictQuest.Values);
        for (int i = 0; i < listQuest.Count; i++)
        {
            int nStep = GC.GetPlayerQuestCompleteStep(listQuest[i].eType);
            if (nStep >= listQuest[i].listMax.Count)
            {
                continue;
            }

            if (GC.CheckQuest(listQuest[i]) >= 1f)
            {
                GC.CompleteQuest(listQuest[i]);
            }
        }

        // Saves locally and to the cloud before the first panel is shown.
        SaveManager.PlayerDataSave();
        GPGSMgr.single.CloudSave();
        // Because the StateManager is not yet initialised, this call builds the panel order and
        // shows the first panel rather than moving on.
        GoToTitle();
    }

    /// <summary>
    /// Turns on the beyond detail panel, which SetPanel later checks to choose BeyondLevelUp, and
    /// marks the current rebirth data as beyond.
    /// </summary>
    public void Beyond(bool bChallengeClear = false)
    {
        goBeyondDetailInfo.SetActive(true);
        GC.dataRebirth.isBeyond = true;
        // 게임 오버 정볼르 설정
        for (int i = 0; i < this.aryBeyondPtDesc.Length; i++)
        {
            long nVal = GC.GetPt(this.aryBeyondPtDesc[i]);
            if (nVal <= 0)
            {
                continue;
            }

            ScrollItemGameOver item = GetBeyondItem();
            item.InitItem(BData.GetStrings(this.aryBeyondPtDesc[i]), nVal);
        }

        this.uBeyondTotalPt = GC.uBeyondPT;
        this.txtBeyondTotalDesc.text = BData.GetStrings("ui_beyond_score");
        this.txtBeyondTotalPt.text = this.uBeyondTotalPt.ToString("N0");

        // 보상 재화 적용
        float fFactor = 1f;

        // 오리 총애
        if (GC.CheckShopPurchase(CALMENO.ShopID.eOriBoostPack))
        {
            fFactor += 0.1f;
        }

        this.nBottomDefLv = GC.nUserBeyondLv;
        GC.uUserBeyondExp += Mathf.RoundToInt(uBeyondTotalPt * fFactor);
        // The same level loop as the user track, capped at GC.GetBeyondMaxLv with the exp set to
        // the need at the cap.
        while (GC.uUserBeyondExp >= GC.CalcNeedExpBeyond(GC.nUserBeyondLv))
        {
            if (GC.nUserBeyondLv >= GC.GetBeyondMaxLv())
            {
                // 경험치 가득 차지해버림
                GC.uUserBeyondExp = GC.CalcNeedExpBeyond(GC.nUserBeyondLv);
                break;
            }
            GC.LevelUpBeyond();
        }

        this.nBottomCalcLv = GC.nUserBeyondLv;
        this.nBottomCalcExp = GC.uUserBeyondExp;
        this.fCalcPer = (this.nBottomCalcExp * 1f) / GC.CalcNeedExpBeyond(this.nBottomCalcLv);

        // The name shows the final level plus 1 and the levels gained; the description repeats
        // that gain as points.
        this.txtBeyondName.text = BData.GetStrings("ui_beyond") + " Lv." + (this.nBottomCalcLv + 1).ToString("N0") + " <color=orange>(+" + (this.nBottomCalcLv - this.nBottomDefLv).ToString("N0") + ")</color>";
        this.textBeyondExp.text = "(" + this.fCalcPer.ToString("P0") + ")";
        this.textBeyondDesc.text = "<color=white>" + BData.GetStrings("ui_beyond_point") + " +" + (this.nBottomCalcLv - this.nBottomDefLv).ToString("N0") + "</color>";
    }

    /// <summary>
    /// Turns on the mawang detail panel, which makes SetPanel choose MWRebirthLevelUp.
    /// </summary>
    public void Normal(bool bChallengeClear = false)
    {
        goMWDetailInfo.SetActive(true);
        // 마왕 레벨업 체크
        this.nBottomDefLv = GC.dataRebirth.nRebirthLv;
        // The bonus key is built from the mawang's sID; Enum.Parse throws ArgumentException if
        // ValueKey has no member with that name.
        var factorKey = (CALMENO.ValueKey)System.Enum.Parse(typeof(CALMENO.ValueKey), "eMWBonusExp" + GC.current.dataMW.sID);
        // From level 14 on, a fixed 1.1 multiplier replaces the stored factor. For example, 1000
        // points give 1100 exp at level 14, or 1200 below it with a factor of 0.2.
        GC.dataRebirth.nExp += GC.dataRebirth.nRebirthLv >= 14 ? (long)(uTotalPt * 1.1) : (long)(uTotalPt * (1f + GC.GetRebirthStoreFactor(factorKey)));
        // Level loop capped at GC.GetMawangMaxLevel for the current mawang, with the exp set to
        // the need at the cap.
        while (GC.dataRebirth.nExp >= GC.CalcNeedExpMawangRebirth(GC.dataRebirth.nRebirthLv))
        {
            if (GC.dataRebirth.nRebirthLv >= GC.GetMawangMaxLevel(GC.current.eMawang))
            {
                // 경험치 가득 차지해버림
                GC.dataRebirth.nExp = GC.CalcNeedExpMawangRebirth(GC.dataRebirth.nRebirthLv);
                break;
            }
            GC.LevelUpMawangRebirth(GC.dataRebirth);
        }

        this.nBottomCalcLv = GC.dataRebirth.nRebirthLv;
        this.nBottomCalcExp = GC.dataRebirth.nExp;
        this.fCalcPer = (this.nBottomCalcExp * 1f) / GC.CalcNeedExpMawangRebirth(this.nBottomCalcLv);

        this.txtName.text = BData.GetUnitSkinData(GC.current.dataMW.eSkinKey).strName + " Lv." + (this.nBottomCalcLv + 1).ToString("N0") + " <color=orange>(+" + (this.nBottomCalcLv - this.nBottomDefLv).ToString("N0") + ")</color>";
        this.textMWExp.text = "(" + ((this.nBottomCalcExp * 1f) / GC.CalcNeedExpMawangRebirth(this.nBottomCalcLv)).ToString("P0") + ")";

        List<CALMENO.MWRebirthKey> listMW = new List<CALMENO.MWRebirthKey>();
        // listMW is indexed by level, so it needs more entries than nBottomCalcLv; the description
        // shown is the entry for the end level.
        listMW.AddRange(BData.GetMWRebirthChar(GC.current.eMawang));

        this.textMWRebirthDesc.text = "<color='orange'>" + BData.GetMWRebirthChar(listMW[this.nBottomCalcLv]).strName + "</color>\n" + GC.GetMWRebirthDesc(listMW[this.nBottomCalcLv]);

        if (this.bCongra)
        {
            // Adds one unlock line per level gained: going from 3 to 5 adds the lines for levels 4
            // and 5.
            for (int i = this.nBottomDefLv + 1; i <= this.nBottomCalcLv; i++)
            {
                string strVal = "<color='orange'>" + BData.GetMWRebirthChar(listMW[i]).strName + "</color>\n" + GC.GetMWRebirthDesc(listMW[i]);
                listUnlockStr.Add(strVal);
            }
        }
        // Any owned mawang at level 14 or higher that is not yet beyond, and whose beyond skin is
        // unlocked, is switched to beyond here and its name is queued for the alert.
        foreach (var data in GC.current.dictRebirth)
        {
            if (!BData.dictMawang.ContainsKey(data.Key))
            {
                continue;
            }

            CALMENO.MawangData mawangData = BData.GetMawang(data.Key);
            if (!data.Value.isBeyond && data.Value.nRebirthLv >= 14 && GC.current.listUnlockUnitSkin.Contains(BData.GetUnitBeyondSkin(mawangData.sMonID)))
            {
                data.Value.isBeyond = true;
                this.listNowBeyondMW.Add(mawangData.strName);
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // Escape works like the main button, but only while this page has focus.
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            // 종료
            GoToTitle();
        }
    }

    /// <summary>
    /// Same pooling as nextMaseog: returns the first inactive row, or clones row 0 and appends it
    /// to listItem. The row is not activated here.
    /// </summary>
    private ScrollItemGameOver GetItem()
    {
        for (int i = 0; i < this.listItem.Count; i++)
        {
            if (!this.listItem[i].gameObject.activeSelf)
            {
                return this.listItem[i];
            }
        }

        // 리스트 늘리고 리턴하기
        var obj = Instantiate(this.listItem[0].gameObject);
        obj.transform.SetParent(this.listItem[0].transform.parent);
        obj.transform.localScale = Vector2.one;
        obj.transform.localPosition = Vector2.zero;
        obj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        var newitem = obj.GetComponent<ScrollItemGameOver>();
        this.listItem.Add(newitem);

        return newitem;
    }

    /// <summary>
    /// Same pooling over listBeyondItem, cloning its element 0.
    /// </summary>
    private ScrollItemGameOver GetBeyondItem()
    {
        for (int i = 0; i < this.listBeyondItem.Count; i++)
        {
            if (!this.listBeyondItem[i].gameObject.activeSelf)
            {
                return this.listBeyondItem[i];
            }
        }

        // 리스트 늘리고 리턴하기
        var obj = Instantiate(this.listBeyondItem[0].gameObject);
        obj.transform.SetParent(this.listBeyondItem[0].transform.parent);
        obj.transform.localScale = Vector2.one;
        obj.transform.localPosition = Vector2.zero;
        obj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
        var newitem = obj.GetComponent<ScrollItemGameOver>();
        this.listBeyondItem.Add(newitem);

        return newitem;
    }

    /// <summary>
    /// Builds the order that nextState and backState walk through; eBeyondInfo appears only on
    /// beyond runs. It must run before any panel code reads stateMgr.
    /// </summary>
    public void InitState()
    {
        List<State> listState = new List<State>();
        listState.Add(State.eBattleInfo);
        if (bDefBeyond)
        {
            listState.Add(State.eBeyondInfo);
        }
        listState.Add(State.ePlayerInfo);
        listState.Add(State.eRebirth);

        stateMgr.Init(listState);

    }

    /// <summary>
    /// Before the first init this shows the first state; after that it shows stateMgr.backState.
    /// </summary>
    public void OnBack()
    {
        if (!stateMgr.isInit)
        {
            InitState();
            SetPanel((State)stateMgr.nowState);
            return;
        }

        SetPanel((State)stateMgr.backState);
    }

    public void SetPanel(State state)
    {
        // 비활성화
        goMWInfo.SetActive(false);
        goBattleInfo.SetActive(false);
        goBeyondBattleInfo.SetActive(false);

        // Reads stateMgr.nowState, not the argument, so the back button follows the manager's
        // current state; it is hidden only on the battle result.
        this.goBack.SetActive((State)stateMgr.nowState != State.eBattleInfo);

        switch (state)
        {
            case State.eBeyondInfo:
                txtBtn.text = BData.GetStrings("UI0161");
                goBeyondBattleInfo.SetActive(true);

                // Going back to a result panel stops both fills so they stop writing to hidden
                // bars.
                if (this.crPlayerRebirthLevelUp != null)
                {
                    StopCoroutine(this.crPlayerRebirthLevelUp);
                }
                if (this.crMWRebirthLevelUp != null)
                {
                    StopCoroutine(this.crMWRebirthLevelUp);
                }
                break;

            case State.eBattleInfo:
                txtBtn.text = BData.GetStrings("UI0161");
                goBattleInfo.SetActive(true);

                if (this.crPlayerRebirthLevelUp != null)
                {
                    StopCoroutine(this.crPlayerRebirthLevelUp);
                }
                if (this.crMWRebirthLevelUp != null)
                {
                    StopCoroutine(this.crMWRebirthLevelUp);
                }
                break;

            case State.ePlayerInfo:
                // 마왕 난역 다회차 해금
                for (int i = 0; i < this.listNowBeyondMW.Count; i++)
                {
                    UIMgr.SetMsg(BData.GetStrings("ui_alert_beyond").Replace("[V1]", "<" + this.listNowBeyondMW[i] + ">"));
                }

                UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
                goMWInfo.SetActive(true);

                // The player fill always runs; the second fill follows whichever detail panel
                // Beyond or Normal turned on.
                this.crPlayerRebirthLevelUp = StartCoroutine(PlayerRebirthLevelUp());
                if (goBeyondDetailInfo.activeSelf)
                {
                    this.crMWRebirthLevelUp = StartCoroutine(BeyondLevelUp());
                }
                else if(goMWDetailInfo.activeSelf)
                {
                    this.crMWRebirthLevelUp = StartCoroutine(MWRebirthLevelUp());
                }

                txtBtn.text = BData.GetStrings("UI0019");
                break;

            case State.eRebirth:
                goMWInfo.SetActive(true);
                // The handle is not stored, so SetPanel cannot stop this coroutine.
                StartCoroutine(this.Rebirth());
                break;
        }
    }

    /// <summary>
    /// Main button handler. The first call initialises the panel order. On ePlayerInfo, a press
    /// while a fill is still running jumps to the final values instead of advancing; the next press
    /// moves on.
    /// </summary>
    public void GoToTitle()
    {
        if (!stateMgr.isInit)
        {
            InitState();
            SetPanel((State)stateMgr.nowState);
            return;
        }

        if ((State)stateMgr.nowState == State.ePlayerInfo)
        {
            // On the Normal path only this block sets bBeyondLevelUpAniEnd, so the first press on
            // ePlayerInfo always lands here.
            if (!this.bPlayerLevelUpAniEnd || !this.bBeyondLevelUpAniEnd)
            {
                if (!this.bPlayerLevelUpAniEnd)
                {
                    if (this.crPlayerRebirthLevelUp != null)
                    {
                        StopCoroutine(this.crPlayerRebirthLevelUp);
                    }

                    this.srMaseog.horizontalNormalizedPosition = 1f;

                    this.txtUserRebirthTitle.text = BData.GetStrings("UI0019") + " Lv." + (GC.nUserRebirthLv + 1).ToString("N0") + " <color=orange>(+" + this.nUserRebirthLvUp.ToString("N0") + ")</color>";
                    this.imgPlayerRebirthExp.fillAmount = this.fUserRebirthExpCalc;
                    for (int i = 0; i < this.listMaseog.Count; i++)
                    {
                        this.listMaseog[i].gameObject.SetActive(false);
                    }


                    this.listOpenMaseog.Clear();
                    // Rebuilds all chunks at once: 25 gives items of 10, 10 and 5, with a total of
                    // 25.
                    long nTempVal = uDifMaseog;
                    long nTotalVal = this.uDifMaseog;
                    while (nTotalVal > 0)
                    {
                        ScrollItemMaseog item = this.nextMaseog;

                        int nSubVal = nTotalVal >= 10 ? 10 : (int)nTotalVal;
                        item.Init(nSubVal, true);
                        nTotalVal -= nSubVal;

                        this.listOpenMaseog.Add(item);
                    }

                    this.itemTotalMaseog.Init((int)nTempVal, true);
                    UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                    this.bPlayerLevelUpAniEnd = true;
                }

                if (!this.bBeyondLevelUpAniEnd)
                {
                    // The second fill is stopped only on beyond runs; the mawang fill keeps
                    // running and can still open its popup.
                    if (this.crMWRebirthLevelUp != null && this.bDefBeyond)
                    {
                        this.StopCoroutine(this.crMWRebirthLevelUp);
                    }

                    this.imgBeyondExp.fillAmount = this.fCalcPer;
                    this.txtBeyondName.text = BData.GetStrings("ui_beyond") + " Lv." + (GC.nUserBeyondLv + 1).ToString("N0") + " <color=orange>(+" + Mathf.FloorToInt(this.nBottomCalcLv - this.nBottomDefLv) + ")</color>";
                    this.bBeyondLevelUpAniEnd = true;
                }

                return;
            }
        }

        // Moves on to stateMgr.nextState.
        SetPanel((State)stateMgr.nextState);

    }

    /// <summary>
    /// Started from the eRebirth panel. It animates the handed-out maseog items from last to first,
    /// removes duplicate monsters, clears run data, saves and loads the title scene.
    /// </summary>
    private IEnumerator Rebirth()
    {
        this.btnReirth.gameObject.SetActive(false);
        this.srMaseog.horizontalNormalizedPosition = 1f;
        for (int i = this.listOpenMaseog.Count - 1; i >= 0; i--)
        {
            if (i < 0 || this.listOpenMaseog.Count == 0)
            {
                break;
            }

            // Each item animates with the level gain, with a minimum of 1.
            this.listOpenMaseog[i].GetAnimation(Mathf.Max(this.nUserRebirthLvUp, 1));
            yield return new WaitForSeconds(0.15f);
        }
        // Waits one extra second when any item was animated.
        if (this.listOpenMaseog != null && this.listOpenMaseog.Count > 0)
        {
            yield return new WaitForSeconds(1f);
        }

        this.txtBtn.text = BData.GetStrings("UI0019");

        List<CALMENO.PlayerMonsterData> listMonster = GC.GetPlayerMonsterList(false);
        Dictionary<short, List<CALMENO.PlayerMonsterData>> dictMonster = new Dictionary<short, List<CALMENO.PlayerMonsterData>>();
        // Groups owned monsters that have at least one recipe by sID; for each sID with more than
        // one, every monster after the first in list order is removed.
        for (int i = 0; i < listMonster.Count; i++)
        {
            if (BData.GetUnit(listMonster[i].sID).listRecipe.Count <= 0)
            {
                continue;
            }

            List<CALMENO.PlayerMonsterData> list;
            if (dictMonster.ContainsKey(listMonster[i].sID))
            {
                list = dictMonster[listMonster[i].sID];
            }
            else
            {
                list = new List<CALMENO.PlayerMonsterData>();
                dictMonster.Add(listMonster[i].sID, list);
            }

            list.Add(listMonster[i]);
            dictMonster[listMonster[i].sID] = list;
        }

        foreach (var item in dictMonster)
        {
            if (item.Value.Count > 1)
            {
                for (int i = 1; i < item.Value.Count; i++)
                {
                    GC.RemovePlayerMonster(item.Value[i].uID, false, true);
                }
            }
        }

        // Clears the challenge selection and the event unlock lists before saving.
        GC.current.eChallengeBatteKey = CALMENO.ChallengeBattleKey.eNone;
        GC.current.nChallengeBattleDiff = -1;

        GC.current.listUnlockRoomForEvent.Clear();
        GC.current.listUnlockUnitForEvent.Clear();

        SaveManager.PlayerDataSave();
        GPGSMgr.single.CloudSave();

        UIMgr.ChangeScene("1_Title", 1.0f, 0.5f, Color.black);
        UIMgr.PlaySoundOneShot("se_111_rebirth");
    }

    /// <summary>
    /// Fills the user bar over fPer, which is the levels gained plus the final fraction. Each whole
    /// unit sweeps from 0 to 1 and hands out one maseog chunk; the last partial unit sweeps to the
    /// fraction. For example, 3 levels and 0.4 give sweeps of 1, 1, 1 and 0.4.
    /// </summary>
    private IEnumerator PlayerRebirthLevelUp()
    {
        float fTime = 0f;
        float fRate = 0f;
        this.imgPlayerRebirthExp.fillAmount = 0f;

        float fPer = this.nUserRebirthLvUp + this.fUserRebirthExpCalc;
        float fAccVal = 0f;

        int nAccMaseog = 0;
        this.listOpenMaseog.Clear();
        for (int i = 0; i < this.listMaseog.Count; i++)
        {
            this.listMaseog[i].gameObject.SetActive(false);
        }

        long nTotalVal = this.uDifMaseog;
        // Speed grows with the gain: 6 levels give nSpd 3, so each sweep takes about a third of a
        // second. Below 4 levels nSpd stays 1, which is about one second per sweep.
        int nSpd = Mathf.Max((int)(this.nUserRebirthLvUp * 0.5f), 1);
        while (fPer > 0f)
        {
            float fVal = 0f;
            if (fPer >= 1f)
            {
                fVal = 1f;
            }
            else
            {
                fVal = fPer;
            }

            while (true)
            {
                // fTime is clamped to 1 so the last frame lands exactly on fVal and the sweep
                // ends.
                fTime = Mathf.Min((Time.deltaTime * nSpd) + fTime, 1);
                fRate = Easing.Quartic.Out(fTime);
                this.imgPlayerRebirthExp.fillAmount = fVal * fRate;
                if (fTime >= 1)
                {
                    break;
                }
                yield return null;
            }

            fTime = 0f;
            fPer -= fVal;
            fAccVal += fVal;

            // Only full sweeps count as a level: the +n becomes the number of sweeps done, and the
            // next chunk of at most 10 maseog is shown along with the running total.
            if(fVal == 1)
            {
                this.txtUserRebirthTitle.text = BData.GetStrings("UI0019") + " Lv." + (GC.nUserRebirthLv + 1).ToString("N0") + " <color=orange>(+" + Mathf.FloorToInt(fAccVal) + ")</color>";
                UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");

                ScrollItemMaseog item = this.nextMaseog;
                
                int nSubVal = nTotalVal >= 10 ? 10 : (int)nTotalVal;
                item.Init(nSubVal, true);
                nTotalVal -= nSubVal;

                nAccMaseog+= nSubVal;
                this.itemTotalMaseog.Init(nAccMaseog, true);

                this.listOpenMaseog.Add(item);

                this.srMaseog.horizontalNormalizedPosition = 1f;
            }
        }

        bPlayerLevelUpAniEnd = true;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// One sweep to fCalcPer over about one second, then the congratulation popup with the unlock
    /// lines if a level was gained.
    /// </summary>
    private IEnumerator MWRebirthLevelUp()
    {
        float fTime = 0f;
        float fRate = 0f;
        this.imgMWExp.fillAmount = 0f;

        while (true)
        {
            fTime = Mathf.Min(Time.deltaTime + fTime, 1);
            fRate = Easing.Quartic.Out(fTime);
            this.imgMWExp.fillAmount = this.fCalcPer * fRate;
            if (fTime >= 1)
            {
                break;
            }
            yield return null;
        }

        if (this.bCongra)
        {
            popupCongratulation popup = UIMgr.AddPage("PopupCongratulation") as popupCongratulation;
            popup.InitPopup(BData.GetStrings("UI0211").Replace("[V1]", BData.GetMawang(GC.current.eMawang).strName), BData.GetStrings("UI0212"), this.listUnlockStr);
        }
    }

    /// <summary>
    /// Same sweep scheme as PlayerRebirthLevelUp, applied to the beyond bar and without maseog;
    /// only full sweeps update the +n label.
    /// </summary>
    private IEnumerator BeyondLevelUp()
    {
        float fAccVal = 0f;

        float fTime = 0f;
        float fRate = 0f;
        this.imgBeyondExp.fillAmount = 0f;

        float fPer = (this.nBottomCalcLv - this.nBottomDefLv) + this.fCalcPer;
        int nSpd = Mathf.Max((int)((this.nBottomCalcLv - this.nBottomDefLv) * 0.5f), 1);
        while (fPer > 0f)
        {
            float fVal = 0f;
            if (fPer >= 1f)
            {
                fVal = 1f;
            }
            else
            {
                fVal = fPer;
            }

            while (true)
            {
                fTime = Mathf.Min((Time.deltaTime * nSpd) + fTime, 1);
                fRate = Easing.Quartic.Out(fTime);
                this.imgBeyondExp.fillAmount = fVal * fRate;
                if (fTime >= 1)
                {
                    break;
                }
                yield return null;
            }

            fTime = 0f;
            fPer -= fVal;
            fAccVal += fVal;

            if (fVal == 1)
            {
                this.txtBeyondName.text = BData.GetStrings("ui_beyond") + " Lv." + (GC.nUserBeyondLv + 1).ToString("N0") + " <color=orange>(+" + Mathf.FloorToInt(fAccVal) + ")</color>";
            }
        }

        bBeyondLevelUpAniEnd = true;
        Time.timeScale = 1f;
    }

    [HideInInspector]
    public List<ScrollItemMessageBox> listWaitOpening = new List<ScrollItemMessageBox>();
    public List<ScrollItemMessageBox> listMessageBox = new List<ScrollItemMessageBox>();
    /// <summary>
    /// First inactive box, or null when every box is in use, in which case SetMessageBox queues the
    /// content in GC.listWaitMessage.
    /// </summary>
    public ScrollItemMessageBox nextMessageBox
    {
        get
        {
            for (int i = 0; i < listMessageBox.Count; i++)
            {
                if (!listMessageBox[i].gameObject.activeSelf)
                {
                    return listMessageBox[i];
                }
            }

            return null;
        }
    }


    /// <summary>
    /// Shows a message in a free box, or queues the content when none is free.
    /// </summary>
    public void SetMessageBox(CALMENO.ItemType eType, string strName, string strMessageType)
    {
        ScrollItemMessageBox box = nextMessageBox;
        CALMENO.MessageContent content = new CALMENO.MessageContent(eType, strName, strMessageType);

        if (box == null)
        {
            // 대기열에 넣기
            GC.listWaitMessage.Add(content);
        }
        else
        {
            // 메세지 박스 초기화
            box.Init(content);
            listWaitOpening.Add(box);
        }

        // Starts the opener only when it is idle; while it runs it picks up boxes added later,
        // because it rechecks the list count on every step.
        if (!this.isPlayingMessage)
        {
            if (coOpeningMessages != null)
            {
                StopCoroutine(coOpeningMessages);
            }
            coOpeningMessages = StartCoroutine(MessageOpeningDelay());
        }
    }

    /// <summary>
    /// Opens one waiting box every 0.3 s, oldest first.
    /// </summary>
    private IEnumerator MessageOpeningDelay()
    {
        isPlayingMessage = true;

        while (listWaitOpening.Count > 0)
        {
            listWaitOpening[0].OpenAni();
            listWaitOpening.RemoveAt(0);

            yield return new WaitForSeconds(0.3f);
        }

        isPlayingMessage = false;
    }

    public void NextWaitMessageBox()
    {
        // 모든 메세지 창 닫기
        StartCoroutine(AllMessageItem());
    }

    /// <summary>
    /// Closes boxes 3, 2, 1 and 0 in that order with short gaps, so listMessageBox needs at least
    /// four entries. It then fills up to four free boxes from the head of GC.listWaitMessage.
    /// </summary>
    private IEnumerator AllMessageItem()
    {
        if (listMessageBox[3].gameObject.activeSelf)
        {
            listMessageBox[3].SimpleCloseAni();
            yield return new WaitForSeconds(0.1f);
        }

        if (listMessageBox[2].gameObject.activeSelf)
        {
            listMessageBox[2].SimpleCloseAni();
            yield return new WaitForSeconds(0.1f);
        }

        if (listMessageBox[1].gameObject.activeSelf)
        {
            listMessageBox[1].SimpleCloseAni();
            yield return new WaitForSeconds(0.1f);
        }

        if (listMessageBox[0].gameObject.activeSelf)
        {
            listMessageBox[0].SimpleCloseAni();
            yield return new WaitForSeconds(0.2f);
        }

        if (GC.listWaitMessage.Count == 0)
        {
            yield break;
        }

        // Each pass gives GC.listWaitMessage[0] to a box with true. The loop removes nothing
        // itself and stops when the queue is empty or no box is free.
        for (int i = 0; i < 4; i++)
        {
            if (GC.listWaitMessage.Count == 0)
            {
                yield break;
            }

            var nexBox = this.nextMessageBox;
            if (nexBox == null)
            {
                yield break;
            }

            // 대기열 처리
            nexBox.Init(GC.listWaitMessage[0], true);
        }

        Debug.Log("남은 메세지 수 : " + GC.listWaitMessage.Count);
    }

    /// <summary>
    /// Hides every box directly without close animations; content in GC.listWaitMessage is left as
    /// it is.
    /// </summary>
    public void AllMessageBoxOff()
    {
        for (int i = 0; i < listMessageBox.Count; i++)
        {
            listMessageBox[i].gameObject.SetActive(false);
        }
    }
}
