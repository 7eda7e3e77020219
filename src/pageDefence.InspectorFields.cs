/*
 * Scene references of the defence page, grouped by Header for the Inspector, plus the run state
 * that the other parts of pageDefence read and write. Serialized public fields are assigned in the
 * scene. [HideInInspector] fields are still serialized but hidden, while [NonSerialized] and
 * private fields start from their initializers on every scene load. Pools such as
 * listPlayerCardItem and listStoreCard must have element 0 set in the scene, because they grow by
 * cloning it.
 */
using System;
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    public static pageDefence obj;

    [Header("Sound")]
    public AudioSource aBgmAudio;
    public AudioSource aEffectAudio;

    /// <summary>
    /// actionTreeCanvas's game object is the action-tree panel: GetUIPanel returns it for
    /// eActionCardTree, and aryUIPanel lists it second.
    /// </summary>
    [Header("Sub Screens")]
    public ActionTreeCanvas actionTreeCanvas;
    /// <summary>
    /// Not in aryUIPanel, so SettingUI, AllUIViewOff and RollbackUI never change its active state.
    /// </summary>
    public GameObject goUIStartGame;
    public GameObject goUIEvent;
    public GameObject goUICardSelect;
    public GameObject goUIActionDealer;
    public GameObject goUIDarkDealer;
    public GameObject goUIDungeonSet;
    public GameObject goUIMonsterSet;
    public GameObject goUIBattle;
    public GameObject goUIBattleResult;
    public GameObject goEndBossBattle;
    public GameObject goUIViewCardList;
    public GameObject goUICompareList;
    public GameObject goUIRoomUpgrade;
    public GameObject goUIRoomExchange;
    public GameObject goUIRoomSpecialModi;
    public GameObject goUIMonsterSpecialModi;
    public GameObject goUIMonsterCompose;
    public GameObject goUIMonsterSale;
    public GameObject goUIEquipmentSale;
    public GameObject goUIFreeSelect;
    /// <summary>
    /// The dungeon-info screen: its game object is in aryUIPanel, and GetUIPanel returns it for
    /// eShowDungeonInfo.
    /// </summary>
    public RectTransform rtDungeonInfo;
    /// <summary>
    /// OnClickOptionMenu toggles it. SettingUI and RealRetire always turn it off.
    /// </summary>
    public GameObject goOptionMenu;
    /// <summary>
    /// Written only through SetTopDesc; AllUIViewOff hides it as well.
    /// </summary>
    public GameObject goTopDesc;
    public Text textTopDesc;

    /// <summary>
    /// SettingUI makes both top-bar buttons non-interactable while the battle screen is open, and
    /// interactable on any other screen.
    /// </summary>
    [Header("Top Bar")]
    public Button btnTopBarActionCard;
    public Button btnTopBarDungeon;
    public GameObject goTopbarMWTitle;
    public GameObject goGameSpeed;
    public Text AttachTxt;
    /// <summary>
    /// selectActionTree writes "D+" and the day, formatted with N0, into this label and into
    /// textTopDungeonInfoDays. Example: day 1234 reads "D+1,234" under an English culture.
    /// </summary>
    public Text textDay;
    public Text textGoldText;
    public Text textSoulText;
    public Text textMawangHP;
    public Text textMawangName;
    public Image imgHpGage;
    public Image imgMawangSym;
    public RectTransform rtMawngHP;
    public Text textTopDungeonInfoDays;
    public Text textTopDungeonInfoDiffDesc;
    public Text textTopDungeonInfoHaveMonsterCount;
    public Text textTopDungeonInfoHaveRelicCount;
    public Text textTopDUngeonInfoScore;
    public Text textTopDungeonInfoBatchMonster;
    public Text textTopDungeonInfoBatchMonAvgLv;
    public Text textTopDungeonInfoBatchMonTop1Lv;
    public Text textTopDungeonInfoBatchMonTop2Lv;
    public Text textTopDungeonInfoBatchMonTop3Lv;
    public Image imgTopDunGeonInfoDiffIcon;
    public Image imgTopDungeonInfoMWIcon;
    public Image imgTopDungeonInfoBatchMonTop1;
    public Image imgTopDungeonInfoBatchMonTop2;
    public Image imgTopDungeonInfoBatchMonTop3;
    public List<ScrollItemCard> listTopbarMonViewItem;
    public List<ScrollItemPlayerBuff> listMWBuff;
    public List<ScrollItemMessageBox> listMessageBox;
    public Tooltip tooltip;
    // The scene's shutter (Shutter.single), which fades the screen between the day's actions.
    public Shutter shutter;
    /// <summary>
    /// Set true by selectActionTree when a node is taken; SettingUI sets it false when it opens the
    /// tree with bInit.
    /// </summary>
    [HideInInspector]
    public bool bTopActionCardMenu = false;

    [Header("Show Card")]
    public GameObject goShowCardBG;
    public List<ScrollItemCard> listShowCard;
    public List<Image> listShowGoods;
    /// <summary>
    /// Hidden when SettingUIUnder finishes.
    /// </summary>
    public GetRelic itemGetRelic;
    /// <summary>
    /// InitCompareList shows it with the new equipment; InitMWCompose hides it.
    /// </summary>
    public ScrollItemCard itemLeftCard;
    public ScrollItemCard itemRightCard;

    /// <summary>
    /// One EventDistItem per choice. HideActionEventItems turns them all off, and AddEventDist
    /// turns one on per choice it adds.
    /// </summary>
    [Header("Start Option / Event")]
    public List<EventDistItem> listEventItem;
    public Text textEventName;
    public Text textEventDesc;
    public Image imgEvent;
    /// <summary>
    /// InitEventRewardDetail toggles it; SettingUI and HideActionEventItems close it.
    /// </summary>
    public GameObject goEventRewardDetail;
    public List<ScrollItemCard> listEventReward;

    [Header("Card Selector")]
    public GridLayoutGroup glgCardSelect;
    /// <summary>
    /// The card selector's confirm. InitCardSelector and OnCardSelectSave hide it; OnCardSelectSave
    /// shows it again for the rest question and for commands it has no case for.
    /// </summary>
    public GameObject goCardSelectSave;
    public Text textCardSelect;
    public Text textCardSkip;
    private List<GameObject> listCardSelectItem = new List<GameObject>();

    /// <summary>
    /// listPlayerCardItem backs nextPlayerCardItem, which reuses hidden cards or clones element 0.
    /// The list only grows.
    /// </summary>
    [Header("Card List")]
    public List<ScrollItemCard> listPlayerCardItem;
    /// <summary>
    /// Hidden whenever a player card list is built, and again when its confirm is pressed.
    /// </summary>
    public GameObject goPlayerCardListSelect;
    public Text textPlayerCardListNext;
    public Text textPlayerCardListSelect;
    public Text textPlayerCardListSkip;
    public ScrollItemCard itemMWComposeCard;
    public List<ScrollItemCard> listMWComposeMon;
    /// <summary>
    /// Hidden when the compare list or the MW compose list is built, and when its confirm is
    /// pressed.
    /// </summary>
    public GameObject goMWComposeConfirm;
    public Text textMWComposeBack;
    public Text textMWComposeConfirm;
    public Text textMWComposeNext;
    public List<ScrollItemCard> listEquipChangeList;
    /// <summary>
    /// Active exactly while two monsters are picked for an equipment swap.
    /// </summary>
    public GameObject goEquipChangeSelect;
    public Text textEquipChangeNext;
    public Text textEquipChangeSelect;

    /// <summary>
    /// InitActionStore clones element 0 of listStoreCard whenever the dealer has more goods than
    /// there are cards.
    /// </summary>
    [Header("Action Dealer")]
    public List<ScrollItemCard> listStoreCard;
    /// <summary>
    /// Hidden when the dealer screen opens and again once a good is bought.
    /// </summary>
    public Button btnStoreBuy;
    public Text txtStoreBuy;
    public Text txtActionStoreSelect;
    public Text txtBack;

    [Header("Dark Dealer")]
    public List<ActionCard> listDarkDealerActionCard;
    public List<ScrollItemDarkStore> listDarkStoreCard;
    /// <summary>
    /// Not interactable each time the dark-dealer screen opens.
    /// </summary>
    public Button btnDarkDealerSelect;
    public Text textDarkDealerMainNext;
    public Text textDarkDealerSelect;
    public Text textDarkDealerBack;
    public PageMgr mgrPageDarkDealer;
    public SortMgr mgrSortDarkDealer;
    [HideInInspector]
    public CardCmd eNowDarkDealerAction = CardCmd.eNone;

    [Header("Dungeon Set")]
    public Transform trAreaGrp;
    public Transform trYT;
    public Transform trYM;
    public Transform trYB;
    /// <summary>
    /// SettingUI hides these three buttons and their three cards each time the dungeon-set screen
    /// opens.
    /// </summary>
    public Button btnDungeonSet;
    public Button btnDungeonUpg;
    public Button btnDungeonChn;
    public Text txtDungeonSet;
    public Text txtDungeonUpg;
    public Text txtDungeonChn;
    public ScrollItemCard itemDungeonSet;
    public ScrollItemCard itemDungeonUpg;
    public ScrollItemCard itemDungeonChn;
    /// <summary>
    /// Closed when the dungeon-info screen opens; Escape closes it through CloseDungeonInfoDetail.
    /// </summary>
    public GameObject goDungeonInfoDetail;
    public ScrollItemCard itemDungeonInfoMainArea;
    public List<ScrollItemCard> listDungeonInfoMonsters;
    /// <summary>
    /// Never saved with the scene, so it starts null on every load.
    /// </summary>
    [NonSerialized]
    public Room MWRoom;

    [Header("Monster Set")]
    public List<ScrollItemPlayerMonster> listBatchMonItem;
    /// <summary>
    /// Given its sort callback each time the monster-set screen opens with bInit.
    /// </summary>
    public SortMgr mgrSortMonsterSet;
    public Text textAutoBatch;
    public Text textReBatch;

    /// <summary>
    /// When the compose screen opens, goUIMonsterComposeList is shown and goUIChoiceMonCompose
    /// hidden.
    /// </summary>
    [Header("Monster Compose")]
    public GameObject goUIMonsterComposeList;
    public GameObject goUIChoiceMonCompose;
    /// <summary>
    /// SortMonsterComposeList sets its interactable state from GC.CheckComposeMaterial.
    /// </summary>
    public Button btnMonsterComposeConfirm;
    public Button btnChoiceConfirm;
    public List<ScrollItemCard> listChoiceMonCom;
    public Text txtMonsterComposeConfirm;
    public Text txtMonsterComposeBack;
    public Text textChoiceConfirm;
    public Text textChoiceBack;

    [Header("Battle")]
    public Transform HeroGrp;
    public List<Unit> listMonsterPool;
    public BossAlertBox AlertBox;
    public BossAlertBox BossAlertBox;
    public GameObject GoVictory;
    public Text txtGoddess;
    public GameObject goAutoAtkElt;
    public Image imgToggleAutoAtk;
    public Transform trToggleAutoAtk;
    public Text textAutoAtkDesc;

    [Header("Battle Result")]
    public Text txtBattleResultTitle;
    public Text textBattleResultNext;
    public Text textBattleResultMon;
    public Text textBattleResultRoom;
    public Text textBattleResultRelicGet;
    public Text textBattleResultRelicGiveUp;
    public List<ScrollItemBattleReward> listBattleRewardItem;
    public GameObject goBattleResultDecide;
    public ScrollItemCard itemBattleResultDecideCard;
    /// <summary>
    /// SetSelectHeroUpgrade keeps at most one of these clicked.
    /// </summary>
    public List<ScrollItemHeroUpgrade> listHeroUpgradeItem;
    /// <summary>
    /// Shown by SetSelectHeroUpgrade; hidden when the cards are built and when the choice is
    /// confirmed.
    /// </summary>
    public GameObject goHeroUpgradeConfirm;
    public Text textHeroUpgradeConfirm;

    /// <summary>
    /// When room upgrade opens, goRoomUpgradeBack is shown and goRoomUpgradeConfirm hidden.
    /// </summary>
    [Header("Room Upgrade / Exchange / Special")]
    public GameObject goRoomUpgradeBack;
    public GameObject goRoomUpgradeConfirm;
    public Text textRoomUpgradeBack;
    public Text textRoomUpgradeConfirm;
    public GameObject goExchangeRoom;
    public GameObject goSaveExchangeRoom;
    public Text textExchangeRoom;
    public Text textSaveExchangeRoom;
    public Text textExchangeBack;
    /// <summary>
    /// Loading marks shown while LoadingRoomSpecialModiList and LoadingMonsterSpecialModiList fill
    /// their lists one item per frame.
    /// </summary>
    public GameObject goRoomSpecialLoading;
    public GameObject goMonsterSpecialLoading;
    public Text textRoomSpecialModiListTitle;
    public Text textRoomSpecialModiListNext;
    public Text textRoomSpecialModiListSelect;
    public Text textMonsterSpecialModiListTitle;
    public Text textMonsterSpecialModiListNext;
    public Text textMonsterSpecialModiListSelect;
    public ScrollItemMonsterSpecialModi itemSpecialMonsterModi;
    public List<ScrollItemCard> listSpecialMonsterModiMaterial;
    public Text txtSpecialMonsterModiStart;
    public Text textSpecialMonsterModiBack;
    public List<ScrollItemSkill> listSkillCngItem;
    public Text textSkillCng;
    public Text textSkillCngBack;

    [Header("Sale")]
    public List<ScrollItemActionStore> listMonsterSaleItem;
    public List<ScrollItemActionStore> listEquipmentSaleItem;
    /// <summary>
    /// Each time the sale screen opens, the page managers are given the item count and the sort
    /// managers the UID list.
    /// </summary>
    public PageMgr mgrPageMonsterSale;
    public PageMgr mgrPageEquipmentSale;
    public SortMgr mgrSortMonsterSale;
    public SortMgr mgrSortEquipmentSale;
    public Text textMonsterSaleBtn;
    public Text textMonsterSaleBack;
    public Text textEquipmentSaleBtn;
    public Text textEquipmentSaleBack;

    [Header("Free Select")]
    public List<DicItem> listFreeSelectItem;
    public GameObject goFreeSelectDetail;
    public ScrollItemCard itemFreeSelectDetail;
    public Text textFreeSelectAdd;
    public Text textFreeSelectClose;
    public Text textFreeSelectSortType;
    [NonSerialized]
    public DicItem itemSelectFreeItem;

    /// <summary>
    /// goUITorture is in aryUIPanel, but GetUIPanel returns it for no type, so SettingUI always
    /// hides it. OnCardSelectSave shows it by hand.
    /// </summary>
    [Header("Torture")]
    public GameObject goUITorture;
    public List<ScrollItemCard> listTortureMaterialCard;
    public PageMgr mgrPageTorture;
    public SortMgr mgrSortTorture;
    public GameObject goStartTorture;
    public GameObject goNextTorture;
    public Text textStartTorture;
    public Text textNextTorture;
    public Text textBackTorture;
    public Text textTortureExpectDay;
    public Image imgTorturePrisoner;
    public Image imgTorturer;
    public Image imgTortureTool;
    public Image imgTortureDefMental;
    public Image imgTortureExpectMental;
    public Image imgTortureExpectEffect;
    /// <summary>
    /// Replaced by a new PlayerTortureData each time the card selector's torture is taken.
    /// </summary>
    [HideInInspector]
    public PlayerTortureData dataTempTorture;
    /// <summary>
    /// Reset to 0 along with dataTempTorture.
    /// </summary>
    [HideInInspector]
    public int nTortureProcessIdx = 0;

    [Header("Mini Map")]
    public List<ScrollItemMiniMap> listMiniMapImg;
    public ScrollRect srMiniMap;
    public GridLayoutGroup glgMiniMapScroll;
    public RectTransform rtMiniMapContent;
    private float miniMapPos = 0f;

    // Run state: selection, flow flags and the current battle's totals.
    [HideInInspector]
    public ItemType eSeleType = ItemType.eNone;
    /// <summary>
    /// The command the current card screen was built for. InitCardSelector, InitPlayerCardList,
    /// InitCompareList and InitMWCompose set it, and the confirm handlers branch on it.
    /// </summary>
    [HideInInspector]
    public CardCmd eCardSelectCmd = CardCmd.eNone;
    /// <summary>
    /// The battle that is loading. A battle that comes from an event is stored as eGeneralBattle.
    /// </summary>
    [HideInInspector]
    public TaskKey eBattleKind = TaskKey.eNone;
    [HideInInspector]
    public RelicKey eSelectBattleResultRelicKey = RelicKey.eNone;
    /// <summary>
    /// The card OnHeroUpgradeConfirm hands to GC.AddHeroUpgrade; SetSelectHeroUpgrade sets it.
    /// </summary>
    [HideInInspector]
    public HeroUpgradeKey eSelectHeroUpgrade;
    [HideInInspector]
    public EventKey[] aryNextEventKeys;
    [HideInInspector]
    public bool bAfterCmdIsNotAction = false;
    /// <summary>
    /// Set once the choices of an event or of the opening have been built.
    /// </summary>
    [HideInInspector]
    public bool isInitEvent = false;
    [HideInInspector]
    public bool bRefreshTopbar = false;
    [HideInInspector]
    public bool bManaChanged = false;
    [HideInInspector]
    public bool bGameOver = false;
    /// <summary>
    /// Cleared when the end-boss screen opens with bInit and when a challenge is cleared.
    /// </summary>
    [HideInInspector]
    public bool bEnterNight = false;
    [HideInInspector]
    public bool bClearHero = false;
    [HideInInspector]
    public bool bFullPrison = false;
    [HideInInspector]
    public bool bMWRoomEnter = false;
    [HideInInspector]
    public bool bHaveWorldSeedling = false;
    [HideInInspector]
    public bool isCardAnimationPlay = false;
    private bool bSetArea = false;
    /// <summary>
    /// OnCardSelectSave reads it after GetRelic to decide whether to go on itself; SettingUIUnder
    /// clears it when the hidden stretch ends.
    /// </summary>
    private bool bGetRelicAni = false;
    private bool isPlayingMessage = false;
    /// <summary>
    /// How many cards the selector offers. InitCardSelector sets it from the queue entry, using 3
    /// when the entry has no count.
    /// </summary>
    [HideInInspector]
    public int nCardSelectCnt = 3;
    [HideInInspector]
    public int nCreateHeroListIdx = 0;
    [HideInInspector]
    public int nAttackSpdIdx = 0;
    [HideInInspector]
    public int nBattleGold = 0;
    [HideInInspector]
    public long uBattleSoul = 0;
    [HideInInspector]
    public long uBuildAreaUID = 0;
    [HideInInspector]
    public long nSelectBatchMonsterUID = 0;
    [HideInInspector]
    public float fBuffTimer = 0f;
    [HideInInspector]
    public float fCardWidth;
    [HideInInspector]
    public float fCardHeight;
    private float fCurrentMWHP;
    private float fMaxMWHP;
    private float fMWHPRate;
    private Vector2 vGoldTextPos;
    [HideInInspector]
    public List<float> listAttackSpd;
    private List<PlayerMonsterData> listBattleResultMon = new List<PlayerMonsterData>();
    private List<PlayerAreaData> listBattleResultRoom = new List<PlayerAreaData>();
    [HideInInspector]
    public List<PlayerMonsterData> listChoiceMaterial;
    [HideInInspector]
    public PlayerMonsterData dataChoiceMon;
    [HideInInspector]
    public PlayerAreaData dataDungeonSet;
    [HideInInspector]
    public PlayerAreaData dataDungeonUpg;
    [HideInInspector]
    public PlayerAreaData dataDungeonChn;
    /// <summary>
    /// Cleared each time the room exchange opens with bInit.
    /// </summary>
    [HideInInspector]
    public PlayerAreaData dataTempSelectExchnRoom;
    private BuffText tempBufftext;

    private Coroutine coOpeningMessages;
    private Coroutine crAddGoldAni;
    private Coroutine crAddSoulAni;
    private Coroutine crGetRelicAni;
    /// <summary>
    /// LoadingRoomSpecialModiList sets it to null when it finishes.
    /// </summary>
    private Coroutine crLoadingRoomSpeList;
    private Coroutine crRechargeMana;
    private Coroutine crSetNight;
    /// <summary>
    /// The LoadAction that is waiting. A new load request stops it, so only the latest request
    /// opens a screen; LoadAction clears it once its waits are over.
    /// </summary>
    private Coroutine crLoadAction;

    // Active state of the sub-screen panels kept by BackupUI for RollbackUI.
    private List<bool> listUIActiveBackup = new List<bool>();
}
