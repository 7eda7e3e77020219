/*
 * Runs the title screen's main menu and the setup pages that come before a run: choosing a demon
 * lord and skin, a battle mode, a difficulty, the units carried over or stored, and the ban lists,
 * and then starting a new run or continuing one. Start copies the saved choices and ban lists into
 * working lists held in fields. Every page edits only these copies, and nothing reaches the save
 * until OnNewGame writes them back. A StateManager added in Awake holds the current page, which
 * Update, OnClickLanguage, OnBanList and SelectBanItem read to redraw or to pick the list being
 * edited. The ban pages share one reused pool of DicItem cards, and GetBanList and GetBanKey map a
 * page and a card to the list and key that change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public partial class pageTitle : UIMgr
{
    #region 필드
    /// <summary> The wizard's state stack (the first commit's StateManager, added in Awake) </summary>
    private StateManager StateMgr;

    // 메인 메뉴, 언어
    public GameObject goMainMenu, goContinue, goBack, goNext, goGameStart, goLanguageList, LanguageButton;
    public Image[] ImagelanguageList;
    public Color LanguageListDefaultColor = Color.gray, LanguageListSelectColor = Color.white;
    /// <summary>
    /// Cleared whenever the main menu opens and after a language is picked, so the language list
    /// always starts closed.
    /// </summary>
    private bool isShowLanguageList = false;

    // 마왕 선택
    public GameObject goCharSelect, goMainMWLock;
    public Animator aniMW;
    public Image imgMainMW;
    public Text txtMWName, txtMainMWLock, textSkinSalePrice;
    public Button btnSkinSale;
    public MoveArrow moveArrowL, moveArrowR;
    public float moveArrowTime = 0.15f, moveArrowScale = 0.2f;
    /// <summary>
    /// Icon pool for the demon lord list; RefreshMWListIcon hides every item before taking them
    /// again through nextMWItem.
    /// </summary>
    public List<ScrollItemMawang> listMWItem;
    /// <summary>
    /// True only while the demon lord page is open; OnCharSelect sets it and ResetMenu clears it.
    /// </summary>
    private bool isMoveArrow = false;
    /// <summary>
    /// crArrow keeps the arrow animation that OnCharSelect starts.
    /// </summary>
    private Coroutine crArrow, crClick, crUploadQuest;
    private bool bUploadQuest = false;
    /// <summary>
    /// Filled once in Start in the key order of BData.dictMawang; SelectMawang's index and the icon
    /// order both follow this list.
    /// </summary>
    private List<MawangKey> listMWKey = new List<MawangKey>();
    /// <summary>
    /// Skins of the selected demon lord in GetMWSkinList order; nMWSkin is an index into it.
    /// </summary>
    private List<UnitSkinKey> listMWSkin = new List<UnitSkinKey>();
    /// <summary>
    /// Remembered skin per demon lord, filled in Start for every key in listMWKey, so the lookups
    /// in RefreshMW, RefreshMWListIcon and OnNewGame always find an entry.
    /// </summary>
    private Dictionary<MawangKey, UnitSkinKey> dictMWSkin = new Dictionary<MawangKey, UnitSkinKey>();
    private int nMWSkin = 0;
    /// <summary>
    /// Stays eNone until Start calls SetMawang, and RefreshMW does nothing while it is eNone.
    /// </summary>
    private MawangKey eSelectedMawang = MawangKey.eNone;
    [HideInInspector]
    public bool bRefreshRebirthFactor = false;

    // 전투 모드, 도전의 땅
    public GameObject goSelectBattleMode, goBattleModeList, goNextChallenge, goBackChallenge, goChallengeBattlePreview;
    public GameObject goChallengeDiffChkEasy, goChallengeDiffChkNormal, goChallengeDiffChkHard, goChallengeDiffChkLegend;
    public GameObject goChallengeDiffInnerEasy, goChallengeDiffInnerNormal, goChallengeDiffInnerHard, goChallengeDiffInnerLegend;
    public Image imgNormalBattleFrame, imgChallengeBattleFrame, imgShowChallengeThumb, imgSelectChallengeBattleThumb, imgSelectChallengeBattleDiff, imgChallengeBattlePreviewMWIcon;
    public Text textNowChallengeName, textNowChallengeDesc, textSelectChallengeBattleName, textChallengeBattlePreviewMWLv, textChallengeBattlePreviewStatDiff, textChallengeBattlePreviewStatDesc;
    /// <summary>
    /// Only eChallenge makes OnNewGame pass the challenge key and its difficulty; any other mode
    /// passes eNone and -1.
    /// </summary>
    private BattleMode eSelectBattleMode = BattleMode.eNone;
    private ChallengeBattleKey eSelectChallengeKey = ChallengeBattleKey.eNone;
    private int nSelectChallengeDiff = 0, nChallengeIdx = 0;
    /// <summary>
    /// Every ChallengeBattleKey except eNone whose data exists, in enum order.
    /// </summary>
    private List<ChallengeBattleData> listChallengeData = new List<ChallengeBattleData>();

    // 난이도
    public GameObject goDifficult;
    public Image imgDiffIcon;
    public Text textDiffName, textDiffExp;
    /// <summary>
    /// Difficulty chosen on the difficulty page, always clamped to the range 0 to GC.nClearDiff
    /// before it is shown or used.
    /// </summary>
    private int nTempDiff = 0;

    // 계승, 컨테이너
    public GameObject goSucc, goSave, goRecipe, goMonSucc, goRoomSucc;
    public Text textMiddle, textSuccCnt, textSaveCnt, textSuccMonTitle, textSuccMonDesc, textSuccRoomTitle, textSuccRoomDesc;
    public ScrollRect srRoomSuccession;
    public PageMgr mgrPageMonsterSucc, mgrPageRoomSucc;
    public SortMgr mgrSortMonsterSucc, mgrSortRoomSucc;
    public List<ScrollItemSuccPlayerMon> listMonsterSucc;
    public List<ScrollItemSuccPlayerRoom> listRoomSucc;
    /// <summary>
    /// The card waiting for a yes or no; RealCancelSaveMon hands it to SelectSuccMon once the
    /// player confirms.
    /// </summary>
    private ScrollItemSuccPlayerMon itemTempSuccMon;
    private ScrollItemSuccPlayerRoom itemTempSuccRoom;
    /// <summary>
    /// listAllMonster is the candidate pool without duplicates. OnNewGame writes 1 for carried-over
    /// units and 0 for stored ones into the save, and removes the units in listRemoveSaveMonster
    /// from it.
    /// </summary>
    private List<PlayerMonsterData> listAllMonster = new List<PlayerMonsterData>(), listSelectMonsterData = new List<PlayerMonsterData>(), listSelectSaveMonsterData = new List<PlayerMonsterData>(), listRemoveSaveMonster = new List<PlayerMonsterData>();
    /// <summary>
    /// The room lists follow the same rules as the monster lists above and are written to
    /// dictSaveRoom.
    /// </summary>
    private List<PlayerAreaData> listAllRoom = new List<PlayerAreaData>(), listSelectRoomData = new List<PlayerAreaData>(), listSelectSaveRoomData = new List<PlayerAreaData>(), listRemoveSaveRoom = new List<PlayerAreaData>();

    // 금지
    public GameObject goBanList, goBanDetail;
    public Text textBanCnt;
    /// <summary>
    /// One card pool shared by every ban page; OnBanList hides all of it and reuses the cards on
    /// each redraw.
    /// </summary>
    public List<DicItem> listBanItem;
    public ScrollItemCard itemBanDetailCard;
    /// <summary>
    /// The card shown enlarged. It is cleared after a ban changes or the detail closes, so
    /// SelectBanItem does nothing until another card is picked.
    /// </summary>
    private DicItem itemSelectBan;
    /// <summary>
    /// Monster and equipment bans are stored as short IDs; equipment has only an unlock list and no
    /// capped one.
    /// </summary>
    private List<short> listSelectBanMonster = new List<short>(), listSelectBanUnlockMonster = new List<short>(), listSelectBanUnlockEquip = new List<short>();
    private List<RoomKey> listSelectBanRoom = new List<RoomKey>(), listSelectBanUnlockRoom = new List<RoomKey>();
    private List<RelicKey> listSelectBanRelic = new List<RelicKey>(), listSelectBanUnlockRelic = new List<RelicKey>();
    private List<SkillKey> listSelectBanSkill = new List<SkillKey>(), listSelectBanUnlockSkill = new List<SkillKey>();
    private List<EventKey> listSelectBanEvent = new List<EventKey>(), listSelectBanUnlockEvent = new List<EventKey>();

    // 초월
    public GameObject goMWBeyond;
    public Text textBeyondTitle, textBeyondDesc, textMWBeyondLV, textBeyondCategory_1_StatPoint, textBeyondCategory_2_StatPoint, textBeyondCategory_3_StatPoint, textBeyondCategory_4_StatPoint;
    public RectTransform rtMWBeyondLV;
    public List<ScrollItemMWBeyond> listBeyondCategory_1, listBeyondCategory_2, listBeyondCategory_3, listBeyondCategory_4;
    /// <summary>
    /// Points given to each beyond stat. SetMawang replaces it with a copy of the chosen demon
    /// lord's saved table, so switching demon lords drops edits that were not started.
    /// </summary>
    private Dictionary<BeyondTSKey, int> dictSetBeyondStat = new Dictionary<BeyondTSKey, int>();
    private int nCategory_1_TotalStatCnt, nCategory_2_TotalStatCnt, nCategory_3_TotalStatCnt, nCategory_4_TotalStatCnt;

    // 전투 프리뷰
    public GameObject goBattlePreview, goBattlePreviewBeyond;
    public Image imgBattlePreviewMWIcon, imgBattlePreviewDiffIcon, imgBattlePreviewGotoBan, imgBattlePreviewGotoSucc, imgBattlePreviewGotoContainer;
    public Text textBattlePreviewUserRebirth, textBattlePreviewMWLv, textBattlePreviewBeyond, textBattlePreviewDifficult;
    public Text textBattlePreviewSuccMonCnt, textBattlePreviewSuccRoomCnt, textBattlePreviewSuccRelicCnt, textBattlePreviewSuccEquipCnt;
    public Text textBattlePreviewSuccMonDetailTitle, textBattlePreviewSuccRoomDetailTitle, textBattlePreviewSaveMonDetailTitle, textBattlePreviewSaveRoomDetailTitle;
    public Text textBattlePreviewBanMonDetailTitle, textBattlePreviewBanUnlockMonDetailTitle, textBattlePreviewBanRoomDetailTitle, textBattlePreviewBanUnlockRoomDetailTitle;
    public Text textBattlePreviewBanRelicDetailTitle, textBattlePreviewBanUnlockRelicDetailTitle, textBattlePreviewBanEquipDetailTitle;
    public RectTransform rtBattlePreviewContent, rtBattlePreviewBanTitle, rtBattlePreviewSuccTitle, rtBattlePreviewSaveTitle, rtBattlePreviewBan;
    public RectTransform rtBattlePreviewBanMon, rtBattlePreviewBanRoom, rtBattlePreviewBanRelic, rtBattlePreviewBanEquip;
    public RectTransform rtBattlePreviewBanMonDetail, rtBattlePreviewBanRoomDetail, rtBattlePreviewBanRelicDetail, rtBattlePreviewBanEquipDetail;
    public List<DicItem> listBattlePreviewSuccMonDetail, listBattlePreviewSuccRoomDetail, listBattlePreviewContainerMonDetail, listBattlePreviewContainerRoomDetail;
    public List<DicItem> listBattlePreviewBanMonDetail, listBattlePreviewBanRoomDetail, listBattlePreviewBanRelicDetail, listBattlePreviewBanEquipDetail;
    #endregion

    #region 리스트 아이템
    /// <summary>
    /// Each property takes one item from its named pool through NextItem; OnBanList and
    /// RefreshMWListIcon hide their pool before taking items again.
    /// </summary>
    ScrollItemSuccPlayerMon nextSuccCard { get { return NextItem(listMonsterSucc); } }
    ScrollItemSuccPlayerRoom nextRoomSuccCard { get { return NextItem(listRoomSucc); } }
    ScrollItemMawang nextMWItem { get { return NextItem(listMWItem); } }
    DicItem nextBanItem { get { return NextItem(listBanItem); } }
    DicItem nextBattlePreviewSuccMonDetail { get { return NextItem(listBattlePreviewSuccMonDetail); } }
    DicItem nextBattlePreviewSuccRoomDetail { get { return NextItem(listBattlePreviewSuccRoomDetail); } }
    DicItem nextBattlePreviewContainerMonDetail { get { return NextItem(listBattlePreviewContainerMonDetail); } }
    DicItem nextBattlePreviewContainerRoomDetail { get { return NextItem(listBattlePreviewContainerRoomDetail); } }
    DicItem nextBattlePreviewBanMonDetail { get { return NextItem(listBattlePreviewBanMonDetail); } }
    DicItem nextBattlePreviewBanRoomDetail { get { return NextItem(listBattlePreviewBanRoomDetail); } }
    DicItem nextBattlePreviewBanRelicDetail { get { return NextItem(listBattlePreviewBanRelicDetail); } }
    DicItem nextBattlePreviewBanEquipDetail { get { return NextItem(listBattlePreviewBanEquipDetail); } }
    #endregion

    /// <summary>
    /// Adding the StateManager here puts it in place before Start calls OnNext.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        obj = this;
        StateMgr = gameObject.AddComponent<StateManager>();
    }

    /// <summary>
    /// The order matters. The candidate and ban lists and the skin table are filled first, then the
    /// demon lord is set, and only then does OnNext open the first page that reads them.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // 계승 후보: 컨테이너에 저장된 것과 지난 판의 몬스터, 방
        listAllMonster.AddRange(GC.current.dictSaveMonster.Keys);
        // Units from the last run are added only if the saved container keys do not already hold
        // them, so a unit in both lists appears once.
        foreach (PlayerMonsterData data in GC.current.dictMonster.Values)
        {
            if (!listAllMonster.Contains(data))
                listAllMonster.Add(data);
        }
        listAllRoom.AddRange(GC.current.dictSaveRoom.Keys);
        foreach (PlayerAreaData data in GC.current.dictAreaBlueprint.Values)
        {
            // Blueprint rooms whose ID is eNone, the zero value or eDarkRoad are never offered,
            // and duplicates of saved rooms are skipped.
            if (data.eRoomID != RoomKey.eNone && data.eRoomID != (RoomKey)0 && data.eRoomID != RoomKey.eDarkRoad && !listAllRoom.Contains(data))
                listAllRoom.Add(data);
        }
        // The last run's selections are reloaded, so the pages open with the previous choices
        // already marked.
        listSelectMonsterData.AddRange(GC.listSuccMonster);
        listSelectSaveMonsterData.AddRange(GC.listSaveMonster);
        listSelectRoomData.AddRange(GC.listSuccRoom);
        listSelectSaveRoomData.AddRange(GC.listSaveRoom);

        // 지난 판의 금지 목록을 이어서 보여준다
        listSelectBanMonster.AddRange(GC.current.listBanMonster);
        listSelectBanUnlockMonster.AddRange(GC.current.listBanUnlockMonster);
        listSelectBanRoom.AddRange(GC.current.listBanRoom);
        listSelectBanUnlockRoom.AddRange(GC.current.listBanUnlockRoom);
        listSelectBanRelic.AddRange(GC.current.listBanRelic);
        listSelectBanUnlockRelic.AddRange(GC.current.listBanUnlockRelic);
        listSelectBanUnlockEquip.AddRange(GC.current.listBanUnlockEquip);
        listSelectBanSkill.AddRange(GC.current.listBanSkill);
        listSelectBanUnlockSkill.AddRange(GC.current.listBanUnlockSkill);
        listSelectBanEvent.AddRange(GC.current.listBanEvent);
        listSelectBanUnlockEvent.AddRange(GC.current.listBanUnlockEvent);

        // Each demon lord starts on the skin it was last played with, if it still has it.
        listMWKey.AddRange(BData.dictMawang.Keys);
        foreach (MawangKey eKey in listMWKey)
        {
            // A demon lord with no rebirth entry gets eNone here.
            UnitSkinKey eSkin = GC.current.dictRebirth.ContainsKey(eKey) ? GC.current.dictRebirth[eKey].eLastPlaySkin : UnitSkinKey.eNone;
            // A skin is kept only if the demon lord's skin list still holds it. For example, eNone
            // from a missing rebirth entry, or a skin no longer listed, falls back to eDefSkinKey.
            dictMWSkin[eKey] = GetMWSkinList(eKey).Contains(eSkin) ? eSkin : BData.GetMawang(eKey).eDefSkinKey;
        }
        // Falls back to the first key when the current demon lord is not in the list, so
        // dictMawang must hold at least one entry.
        SetMawang(listMWKey.Contains(GC.current.eMawang) ? GC.current.eMawang : listMWKey[0]);

        foreach (ChallengeBattleKey eKey in Enum.GetValues(typeof(ChallengeBattleKey)))
        {
            // eNone is skipped without a lookup, and keys with no data are left out of
            // listChallengeData.
            ChallengeBattleData data = eKey == ChallengeBattleKey.eNone ? null : BData.GetChallengeBattle(eKey);
            if (data != null)
                listChallengeData.Add(data);
        }

        // For example, with GC.nDifficult 5 and GC.nClearDiff 3 the start value is 3; a negative
        // result becomes 0.
        nTempDiff = Mathf.Max(0, Mathf.Min(GC.nDifficult, GC.nClearDiff));

        // 첫 OnNext: 상태 등록 후 메인 메뉴
        OnNext();
        CallUploadQuest();
    }

    protected override void Update()
    {
        base.Update();

        // 환생 상점 구매로 한도가 바뀌면 지금 화면을 다시 그린다
        if (bRefreshRebirthFactor)
        {
            bRefreshRebirthFactor = false;
            // SetPanel with the current state redraws the same page, so new caps show without
            // changing pages.
            SetPanel((State)StateMgr.nowState);
        }

        // Escape acts as the back button only while this page is UIMgr.focused.
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
            OnBack();
    }

    #region 메인 메뉴
    public void OnMainMenu(float fDelay)
    {
        StartCoroutine(WaitAndMainMenu(fDelay));
    }
    IEnumerator WaitAndMainMenu(float fDelay)
    {
        // With a delay of 0 or less there is no yield, so the menu shows within the StartCoroutine
        // call itself.
        if (fDelay > 0)
            yield return new WaitForSeconds(fDelay);

        goMainMenu.SetActive(true);
        // 진행 중인 판이 있으면 이어하기
        goContinue.SetActive(GC.CheckPlaying(GC.current));
        isShowLanguageList = false;
        SettingLanguage();
    }

    /// <summary>
    /// Hides every panel and button of the wizard; SetPanel then opens the ones its page needs.
    /// </summary>
    public void ResetMenu()
    {
        // Any panel that SetPanel opens must be in this array, or it stays visible when the player
        // moves to another page.
        GameObject[] arrPanel = { goMainMenu, goCharSelect, goSelectBattleMode, goBattleModeList, goChallengeBattlePreview, goDifficult,
            goBanList, goBanDetail, goSucc, goSave, goRecipe, goMonSucc, goRoomSucc, goMWBeyond, goBattlePreview, goBack, goNext, goGameStart, textMiddle.gameObject };
        for (int i = 0; i < arrPanel.Length; i++)
            arrPanel[i].SetActive(false);

        // InitBattlePreview only hides the beyond line, so it is shown again here.
        goBattlePreviewBeyond.SetActive(true);
        isMoveArrow = false;
    }

    public void OnContinue()
    {
        // Returns without changing any flag when there is no run to continue.
        if (!GC.CheckPlaying(GC.current))
            return;

        GC.bNewGame = false;
        // A run left at its start offers (no day passed, none taken) opens them again.
        GC.eDungeonUIType = GC.nDay == 0 && GC.current.eLastActionEventKey != EventKey.eStartOptionEnd ? UIActionType.eStartOption : UIActionType.eActionCardTree;
        UIMgr.ChangeScene("2_Defence", 1.0f, 0.5f, Color.black);
    }

    public void OnClickLanguage(int nLanguage)
    {
        // The option is saved at once, and the current page is then redrawn so its texts use the
        // new language.
        GC.option.nLanguage = nLanguage;
        SaveManager.OptionDataSave();

        isShowLanguageList = false;
        SettingLanguage();
        SetPanel((State)StateMgr.nowState);
    }

    // 회귀 상점, 퀘스트, 도감: 출석, 레시피와 같은 메인 메뉴 버튼
    public void OpenRebirthStore()
    {
        // These buttons open popups on top of the title page through UIMgr.AddPage and leave the
        // wizard state as it is.
        UIMgr.AddPage("PopupRebirthStore");
    }
    public void OpenQuest()
    {
        UIMgr.AddPage("PopupQuest");
    }
    public void OpenDic()
    {
        UIMgr.AddPage("PopupDic");
    }
    #endregion

    #region 마왕 선택
    public void OnCharSelect()
    {
        goCharSelect.SetActive(true);
        isMoveArrow = true;
        // The handle is kept in crArrow, and isMoveArrow is set first.
        crArrow = StartCoroutine(ArrowAnimation());
        RefreshMW();
    }

    /// <summary>
    /// The skins a demon lord can show: its default skin, then its sale, preview and other skins.
    /// </summary>
    List<UnitSkinKey> GetMWSkinList(MawangKey eKey)
    {
        // GetMawang is called for the key with no null check, so the key must have demon lord
        // data.
        MawangData data = BData.GetMawang(eKey);
        List<UnitSkinKey> list = new List<UnitSkinKey> { data.eDefSkinKey };
        List<UnitSkinKey> listAll = new List<UnitSkinKey>(data.listSaleSkin);
        listAll.AddRange(data.listPreviewSkin);
        listAll.AddRange(data.listNoneSaleSkin);
        // The default skin comes first, then sale, preview and non-sale skins, keeping only the
        // first copy of each. For example, default A, sale [B, A] and preview [C] give [A, B, C].
        for (int i = 0; i < listAll.Count; i++)
        {
            if (!list.Contains(listAll[i]))
                list.Add(listAll[i]);
        }
        return list;
    }

    /// <summary>
    /// Only changes the selection and the beyond table; callers redraw through RefreshMW.
    /// </summary>
    void SetMawang(MawangKey eKey)
    {
        eSelectedMawang = eKey;
        // 초월 분배는 마왕별로 지난 판의 값에서 시작
        dictSetBeyondStat = new Dictionary<BeyondTSKey, int>(GC.GetMWRebirthData(eKey).dictBeyondStat);
    }

    /// <summary>
    /// nIdx is the demon lord's place in the icon list.
    /// </summary>
    public void SelectMawang(int nIdx)
    {
        // An index outside listMWKey is ignored without sound or redraw.
        if (nIdx < 0 || nIdx >= listMWKey.Count)
            return;

        PlaySoundOneShot("DropBones01_selectCard");
        SetMawang(listMWKey[nIdx]);
        RefreshMW();
    }

    /// <summary>
    /// Redraws the chosen demon lord on its remembered skin; also called after a skin is bought.
    /// </summary>
    public void RefreshMW()
    {
        if (eSelectedMawang == MawangKey.eNone)
            return;

        // The skin list is rebuilt each time so it follows the selected demon lord.
        listMWSkin = GetMWSkinList(eSelectedMawang);
        // IndexOf gives -1 when the remembered skin is missing, and Max turns that into 0, which
        // is the default skin.
        nMWSkin = Mathf.Max(0, listMWSkin.IndexOf(dictMWSkin[eSelectedMawang]));
        SelectSkin(0);
    }

    /// <summary>
    /// Each icon shows its demon lord's chosen skin and lock; the skin arrows show only where there
    /// is a skin on that side.
    /// </summary>
    public void RefreshMWListIcon()
    {
        for (int i = 0; i < listMWItem.Count; i++)
            listMWItem[i].gameObject.SetActive(false);

        // Icons are taken in listMWKey order, so icon i stands for listMWKey[i], matching
        // SelectMawang's index.
        for (int i = 0; i < listMWKey.Count; i++)
        {
            ScrollItemMawang item = nextMWItem;
            // An icon is locked when the unit behind the demon lord's sMonID is not in
            // BData.listUnlockMawang.
            item.InitItem(listMWKey[i], !BData.listUnlockMawang.Contains(BData.GetUnit(BData.GetMawang(listMWKey[i]).sMonID)), dictMWSkin[listMWKey[i]]);
            item.imgBG.color = listMWKey[i] == eSelectedMawang ? Color.white : Color.gray;
        }

        // With three skins, index 0 shows only the right arrow, index 2 shows only the left, and
        // index 1 shows both.
        moveArrowL.gameObject.SetActive(nMWSkin > 0);
        moveArrowR.gameObject.SetActive(nMWSkin < listMWSkin.Count - 1);
    }
    #endregion

    #region 난이도
    public void OnDiffSelect()
    {
        goDifficult.SetActive(true);
        // 깬 난이도 다음 단계까지 선택 가능
        nTempDiff = Mathf.Max(0, Mathf.Min(nTempDiff, GC.nClearDiff));
        imgDiffIcon.sprite = GC.GetDifficultIcon(BData.GetDifficultData(nTempDiff).eType);
        textDiffName.text = GC.GetDifficultName(nTempDiff, true, true);
        // The gain is formatted with P0 as a whole percentage.
        textDiffExp.text = BData.GetStrings("UI0019") + " " + BData.GetStrings("UI0059") + " " + GC.GetDifficultExp(nTempDiff).ToString("P0");
    }

    public void SelectDiff(int nVal)
    {
        PlaySoundOneShot("DropBones01_selectCard");
        // No bounds check here, because OnDiffSelect clamps the value right after.
        nTempDiff += nVal;
        OnDiffSelect();
    }
    #endregion

    #region 계승
    public void InitSuccession(bool bBack = false)
    {
        goMonSucc.SetActive(true);

        // The succession and container pages share goMonSucc and the same page and sort managers;
        // only this callback and the sort key differ, so the last Init decides which refresh runs.
        Action actionRefresh = () =>
        {
            RefreshMonSuccession();
        };
        mgrPageMonsterSucc.Init(listAllMonster.Count, actionRefresh, listAllMonster, false, true, 5);
        mgrSortMonsterSucc.Init(mgrSortMonsterSucc.listMonsterSortStan, SortMgr.SortType.eNone, "MonSucc", actionRefresh, listAllMonster, false);
    }

    public void InitMonContainer(bool bBack = false)
    {
        goMonSucc.SetActive(true);

        Action actionRefresh = () =>
        {
            RefreshMonContainer();
        };
        mgrPageMonsterSucc.Init(listAllMonster.Count, actionRefresh, listAllMonster, false, true, 5);
        mgrSortMonsterSucc.Init(mgrSortMonsterSucc.listMonsterSortStan, SortMgr.SortType.eNone, "MonContainer", actionRefresh, listAllMonster, false);
    }

    // 예 : 컨테이너 / 계승에서 빼고 선택
    public void RealCancelSaveMon()
    {
        // Called when the player confirms; the card kept in itemTempSuccMon is handed over with
        // true.
        SelectSuccMon(itemTempSuccMon, true);
    }
    public void RealCancelSaveRoom()
    {
        SelectSuccRoom(itemTempSuccRoom, true);
    }
    #endregion

    #region 금지
    /// <summary>
    /// The ban list of a ban page and its cap; unlock bans have no cap (-1).
    /// </summary>
    IList GetBanList(State state, out int nMax)
    {
        // Returns the live field, so callers change the working list directly. An unknown state
        // gives null and a cap of -1.
        nMax = -1;
        switch (state)
        {
            case State.eMonsterBan: nMax = GC.nMaxBanMonster; return listSelectBanMonster;
            case State.eRoomBan: nMax = GC.nMaxBanRoom; return listSelectBanRoom;
            case State.eRelicBan: nMax = GC.nMaxBanRelic; return listSelectBanRelic;
            case State.eSkillBan: nMax = GC.nMaxBanSkill; return listSelectBanSkill;
            case State.eEventBan: nMax = GC.nMaxBanEvent; return listSelectBanEvent;
            case State.eUnlockMonsterBan: return listSelectBanUnlockMonster;
            case State.eUnlockRoomBan: return listSelectBanUnlockRoom;
            case State.eUnlockRelicBan: return listSelectBanUnlockRelic;
            case State.eUnlockEquipmentBan: return listSelectBanUnlockEquip;
            case State.eUnlockSkillBan: return listSelectBanUnlockSkill;
            case State.eUnlockEventBan: return listSelectBanUnlockEvent;
        }
        return null;
    }

    /// <summary>
    /// The key is boxed, and its type must match the list's element type. IList.Contains on a
    /// List&lt;T&gt; returns false for another type, and Add throws.
    /// </summary>
    static object GetBanKey(DicItem item)
    {
        switch (item.DicKind)
        {
            case DicKinds.eMonster: return item.unitData.sID;
            case DicKinds.eRoom: return item.roomData.eRoomKey;
            case DicKinds.eRelic: return item.relicData.eKey;
            case DicKinds.eEquipment: return item.equipmentData.sID;
            case DicKinds.eSkill: return item.skillData.eID;
            case DicKinds.eEvent: return item.eventData.eKey;
        }
        return null;
    }

    /// <summary>
    /// Only marks the card as banned when its key is already listed; it never adds to the list.
    /// </summary>
    void AddBanItem(DicItem item, IList listBan)
    {
        if (listBan.Contains(GetBanKey(item)))
            item.IsBan();
    }

    /// <summary>
    /// A ban page lists what can be banned: the game's own pool on the capped pages, the player's
    /// unlocks on the unlock pages, with the same filters as InitState's counts.
    /// </summary>
    public void OnBanList()
    {
        goBanList.SetActive(true);
        goBanDetail.SetActive(false);
        for (int i = 0; i < listBanItem.Count; i++)
            listBanItem[i].gameObject.SetActive(false);

        State state = (State)StateMgr.nowState;
        // Every page other than the five capped ones counts as an unlock page, including
        // eUnlockEquipmentBan.
        bool bUnlock = state != State.eMonsterBan && state != State.eRoomBan && state != State.eRelicBan && state != State.eSkillBan && state != State.eEventBan;
        int nMax;
        IList listBan = GetBanList(state, out nMax);
        SaveData save = GC.current;

        switch (state)
        {
            case State.eMonsterBan:
            case State.eUnlockMonsterBan:
                {
                    List<UnitData> list = new List<UnitData>();
                    // Unlock pages list what the save has unlocked; capped pages list BData
                    // entries that the save has not unlocked.
                    if (bUnlock)
                        save.listUnlockUnit.ForEach(sID => list.Add(BData.GetUnit(sID)));
                    else
                        list = BData.listUnlockMonster.FindAll(data => !save.listUnlockUnit.Contains(data.sID));
                    foreach (UnitData data in list)
                    {
                        // Recipe units, event units, eHeroFallen and anything that is not a
                        // monster are never offered for a ban.
                        if (data.listRecipe.Count > 0 || data.bEvent || data.eUnitType == UnitType.eHeroFallen || !data.isMonster)
                            continue;
                        DicItem item = nextBanItem;
                        item.InitMonster(DicKinds.eMonster, data, false, true);
                        AddBanItem(item, listBan);
                    }
                    break;
                }
            case State.eRoomBan:
            case State.eUnlockRoomBan:
                {
                    List<RoomData> list = new List<RoomData>();
                    if (bUnlock)
                        save.listUnlockRoom.ForEach(eKey => list.Add(BData.GetRoom(eKey)));
                    else
                        list = BData.listUnlockRoom.FindAll(data => !save.listUnlockRoom.Contains(data.eRoomKey));
                    foreach (RoomData data in list)
                    {
                        if (data.listRecipe.Count > 0 || data.bEvent)
                            continue;
                        DicItem item = nextBanItem;
                        item.InitRoom(DicKinds.eRoom, data, false, true);
                        AddBanItem(item, listBan);
                    }
                    break;
                }
            case State.eRelicBan:
            case State.eUnlockRelicBan:
                {
                    List<RelicData> list = new List<RelicData>();
                    if (bUnlock)
                        save.listUnlockRelic.ForEach(eKey => list.Add(BData.GetRelic(eKey)));
                    else
                        list = BData.listUnlockRelic.FindAll(data => !save.listUnlockRelic.Contains(data.eKey));
                    foreach (RelicData data in list)
                    {
                        if (data.bEvent)
                            continue;
                        DicItem item = nextBanItem;
                        item.InitRelic(DicKinds.eRelic, data, false, true);
                        AddBanItem(item, listBan);
                    }
                    break;
                }
            case State.eUnlockEquipmentBan:
                foreach (short sID in save.listUnlockEquip)
                {
                    EquipmentData data = BData.GetEquipment(sID);
                    // Equipment with sOriginMonID at 20000 or above, and event equipment, are left
                    // out.
                    if (data.sOriginMonID >= 20000 || data.bEvent)
                        continue;
                    DicItem item = nextBanItem;
                    item.InitEquipment(DicKinds.eEquipment, data, false, true);
                    AddBanItem(item, listBan);
                }
                break;
            case State.eSkillBan:
            case State.eUnlockSkillBan:
                {
                    // The list is copied; on capped pages, learnable skills the save already has
                    // are skipped inside the loop.
                    List<SkillKey> list = new List<SkillKey>(bUnlock ? save.listUnlockSkill : BData.listLearableSkill);
                    foreach (SkillKey eKey in list)
                    {
                        if (!bUnlock && save.listUnlockSkill.Contains(eKey))
                            continue;
                        DicItem item = nextBanItem;
                        item.InitSkill(DicKinds.eSkill, BData.GetSkill(eKey), false, true);
                        AddBanItem(item, listBan);
                    }
                    break;
                }
            case State.eEventBan:
            case State.eUnlockEventBan:
                {
                    List<EventData> list = new List<EventData>();
                    if (bUnlock)
                        save.listUnlockEvent.ForEach(eKey => list.Add(BData.GetEvent(eKey)));
                    else
                        list = BData.listUnlockEvent.FindAll(data => !save.listUnlockEvent.Contains(data.eKey));
                    // Events are listed with no filter.
                    foreach (EventData data in list)
                    {
                        DicItem item = nextBanItem;
                        item.InitEvent(DicKinds.eEvent, data, false, true);
                        AddBanItem(item, listBan);
                    }
                    break;
                }
        }

        string strTitle = BData.GetStrings(bUnlock ? "ui_unlock_ban" : "UI0321");
        // For example, 3 bans with a cap of 5 show "(3/5)", while 7 unlock bans show "(7)" because
        // nMax is -1.
        textBanCnt.text = strTitle + " (" + listBan.Count.ToString("N0") + (nMax >= 0 ? "/" + nMax.ToString("N0") : string.Empty) + ")";
    }

    /// <summary>
    /// Shows the picked card enlarged; SelectBanItem then bans or frees it.
    /// </summary>
    public void InitSelectBanItem(DicItem item)
    {
        // Kept for SelectBanItem, which reads the key from this card.
        itemSelectBan = item;
        switch (item.DicKind)
        {
            case DicKinds.eMonster:
                itemBanDetailCard.InitUnitCardForDic(item.unitData, 0.95f, false, true, false);
                break;
            case DicKinds.eRoom:
                itemBanDetailCard.InitRoomCardForDic(item.roomData.eRoomKey, 0.95f);
                break;
            case DicKinds.eRelic:
                itemBanDetailCard.InitRelicCardForDic(item.relicData.eKey, true);
                break;
            case DicKinds.eEquipment:
                itemBanDetailCard.InitEquipmentCardForDic(item.equipmentData, 0.95f);
                break;
            case DicKinds.eSkill:
                itemBanDetailCard.InitUnlockSkillCardForDic(item.skillData.eID);
                break;
            case DicKinds.eEvent:
                // Events have no card type of their own, so a simple card is built from the
                // event's name and sprite.
                itemBanDetailCard.InitSimpleCard(CardCmd.eNone, item.eventData.strName, string.Empty, string.Empty, item.eventData.sprite, new Vector2(200f, 200f), 0.95f);
                break;
        }
    }

    /// <summary>
    /// Bans the picked card, or frees it if it is banned. A full capped list refuses a new ban.
    /// </summary>
    public void SelectBanItem()
    {
        if (itemSelectBan == null)
            return;

        int nMax;
        IList listBan = GetBanList((State)StateMgr.nowState, out nMax);
        object key = GetBanKey(itemSelectBan);
        // Works as a toggle: a listed key is removed, even when the list is over its cap.
        if (listBan.Contains(key))
        {
            listBan.Remove(key);
        }
        else
        {
            // For example, with a cap of 5 and 5 bans, the count message shows and nothing is
            // added; itemSelectBan stays set, so the detail remains open.
            if (nMax >= 0 && listBan.Count >= nMax)
            {
                SetMsg(BData.GetStrings("UI0321") + " (" + listBan.Count.ToString("N0") + "/" + nMax.ToString("N0") + ")");
                return;
            }
            listBan.Add(key);
        }

        PlaySoundOneShot("DropBones01_selectCard");
        // The selection is cleared before the redraw, and OnBanList hides goBanDetail.
        itemSelectBan = null;
        OnBanList();
    }

    public void CloseBanDetail()
    {
        itemSelectBan = null;
        goBanDetail.SetActive(false);
    }
    #endregion

    #region 게임시작
    /// <summary>
    /// Starts the run the wizard set up. Bans are stored first, since SetStartData rebuilds the
    /// absent pools from them; the carried-over (1) and stored (0) units go into the save.
    /// </summary>
    public void OnNewGame()
    {
        // Hiding the button first stops it from being pressed again while the scene changes.
        goGameStart.SetActive(false);
        SaveData save = GC.current;

        // Removals run first, then stored units get 0 and carried-over units get 1, so a unit in
        // both selected lists ends with 1.
        listRemoveSaveMonster.ForEach(data => save.dictSaveMonster.Remove(data));
        listSelectSaveMonsterData.ForEach(data => save.dictSaveMonster[data] = 0);
        listSelectMonsterData.ForEach(data => save.dictSaveMonster[data] = 1);
        listRemoveSaveRoom.ForEach(data => save.dictSaveRoom.Remove(data));
        listSelectSaveRoomData.ForEach(data => save.dictSaveRoom[data] = 0);
        listSelectRoomData.ForEach(data => save.dictSaveRoom[data] = 1);

        // Fresh copies, so the working lists and the save never share a list.
        save.listBanMonster = new List<short>(listSelectBanMonster);
        save.listBanUnlockMonster = new List<short>(listSelectBanUnlockMonster);
        save.listBanRoom = new List<RoomKey>(listSelectBanRoom);
        save.listBanUnlockRoom = new List<RoomKey>(listSelectBanUnlockRoom);
        save.listBanRelic = new List<RelicKey>(listSelectBanRelic);
        save.listBanUnlockRelic = new List<RelicKey>(listSelectBanUnlockRelic);
        save.listBanUnlockEquip = new List<short>(listSelectBanUnlockEquip);
        save.listBanSkill = new List<SkillKey>(listSelectBanSkill);
        save.listBanUnlockSkill = new List<SkillKey>(listSelectBanUnlockSkill);
        save.listBanEvent = new List<EventKey>(listSelectBanEvent);
        save.listBanUnlockEvent = new List<EventKey>(listSelectBanUnlockEvent);

        bool bChallenge = eSelectBattleMode == BattleMode.eChallenge;
        // Rebirth keeps the table it is given, so it gets a copy.
        Dictionary<BeyondTSKey, int> dictBeyond = GC.GetMWRebirthData(eSelectedMawang).isBeyond ? new Dictionary<BeyondTSKey, int>(dictSetBeyondStat) : null;

        // The challenge key and difficulty are passed only in challenge mode; otherwise eNone and
        // -1 go in.
        GC.SetStartData(eSelectBattleMode, eSelectedMawang, nTempDiff, dictMWSkin[eSelectedMawang],
            bChallenge ? eSelectChallengeKey : ChallengeBattleKey.eNone, bChallenge ? nSelectChallengeDiff : -1, dictBeyond);
        // After SetStartData, whose new action tree sets the tree screen: a new run opens on its start options.
        GC.bNewGame = true;
        GC.eDungeonUIType = UIActionType.eStartOption;

        UIMgr.ChangeScene("2_Defence", 1.0f, 0.5f, Color.black);
    }
    #endregion
}
