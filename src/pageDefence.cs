/*
 * Holds the state this page keeps between calls: collections keyed by ids, positions, enums and
 * objects; selection and sort settings; counters stored in Obscured wrapper types; and pools of
 * reusable UI list items. Each pool getter scans its list for the first item whose GameObject is
 * inactive and returns it. When every item is active, it clones element 0 under the same parent,
 * appends the clone to the list and returns it, so a pool only grows. An item therefore counts as
 * free while inactive: callers take it by activating it and release it by deactivating it.
 * nextMessageBox never clones and can return null, and nextBuffText tests activeInHierarchy and
 * keeps its pick in a field.
 */
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    public bool isTouch = true;

    private Dictionary<GameObject, bool> dictAreaCursor = new Dictionary<GameObject, bool>();

    private Dictionary<Button, bool> dictTopButton = new Dictionary<Button, bool>();

    public Dictionary<GoddessType, float> dictGoddess = new Dictionary<GoddessType, float>();

    /// <summary>
    /// Each buff key maps to exactly one replacement key because dictionary keys are unique. Add
    /// with an existing key throws, while the indexer overwrites the earlier replacement.
    /// </summary>
    public Dictionary<BuffKey, BuffKey> dictReplaceHeroBuff = new Dictionary<BuffKey, BuffKey>();

    public Dictionary<BuffKey, BuffKey> dictReplaceMonsterBuff = new Dictionary<BuffKey, BuffKey>();

    private List<PlayerMonsterData> listSaleEquipmentUID = new List<PlayerMonsterData>();

    [HideInInspector]
    public List<PlayerMonsterData> dataEquipChangeMonster = new List<PlayerMonsterData>();

    /// <summary>
    /// Keyed by long id, so each id is held at most once. Re-selecting the same id through the
    /// indexer replaces the entry instead of adding a second one.
    /// </summary>
    private Dictionary<long, PlayerMonsterData> listSelectDarkDealerItemMonster = new Dictionary<long, PlayerMonsterData>();

    private Dictionary<long, PlayerPrisonerData> listSelectDarkDealerItemPrisoner = new Dictionary<long, PlayerPrisonerData>();

    /// <summary>
    /// This sort setting starts at eGrade and is separate from monsterBatchSort, which starts at
    /// eHP, so changing one leaves the other as it was.
    /// </summary>
    private pageDefence.SortType eFreeSelectSortType = pageDefence.SortType.eGrade;

    private DicKinds eFreeSelectKind = DicKinds.eNone;

    private List<long> listSaleMonsterUID = new List<long>();

    /// <summary>
    /// Header only groups fields in the Unity Inspector. This list is also the pool behind
    /// nextSelectRoomExchange, so element 0 must exist before that getter first clones.
    /// </summary>
    [Header("Room Exchange")]
    public List<ScrollItemPlayerRoom> listSelectedRoomExchangeItem = new List<ScrollItemPlayerRoom>();

    /// <summary>
    /// HideInInspector only hides a field in the Inspector. Unity does not serialize Dictionary
    /// fields in any case, so this map starts empty on every run.
    /// </summary>
    [HideInInspector]
    public Dictionary<long, PlayerAreaData> dictSelectRoomExchange = new Dictionary<long, PlayerAreaData>();

    [HideInInspector]
    public List<ScrollItemSkill> listSeleCngItem = new List<ScrollItemSkill>();

    [HideInInspector]
    public List<ScrollItemSkill> listSeleRemoveItem = new List<ScrollItemSkill>();

    /// <summary>
    /// Starts at -1, which is not a valid index into any list.
    /// </summary>
    [HideInInspector]
    public short sSpecialMonsterModiMain = -1;

    [Header("ViewRoomMonsterBatchAni")]
    public List<long> listBatchParticleArea = new List<long>();

    /// <summary>
    /// Obscured fields accept plain literals through implicit conversion and read back as plain
    /// numbers the same way. The library keeps the stored value in an encoded form in memory.
    /// </summary>
    private ObscuredInt nBattleExp = 0;

    private ObscuredInt nBattleUnitExp = 0;

    private bool bBattleRewardEnd = true;

    [HideInInspector]
    public List<PlayerMonsterData> listComposeMon = new List<PlayerMonsterData>();

    [Header("Battle")]
    [HideInInspector]
    public ObscuredBool bEnterWorldTreeSeed = false;

    private List<short> listTempPrisoner = new List<short>();

    [HideInInspector]
    public PowerKey eSelectedPower = PowerKey.eNone;

    [HideInInspector]
    public PowerKey eLastClickPower = PowerKey.eNone;

    /// <summary>
    /// Vector2 dictionary keys are matched with Vector2.Equals and GetHashCode, which compare
    /// components exactly, unlike == with its small tolerance. A lookup position must therefore be
    /// computed exactly as the stored one, or the entry is missed.
    /// </summary>
    [HideInInspector]
    public Dictionary<Vector2, List<long>> dictAreaByInout = new Dictionary<Vector2, List<long>>();

    /// <summary>
    /// Same exact-match rule as dictAreaByInout: a centre differing by rounding alone finds no
    /// Area.
    /// </summary>
    [HideInInspector]
    public Dictionary<Vector2, Area> dictAreaByCenter = new Dictionary<Vector2, Area>();

    [HideInInspector]
    public Dictionary<long, Area> dictArea = new Dictionary<long, Area>();

    /// <summary>
    /// Rooms are keyed by long id. An id not yet added makes the indexer throw
    /// KeyNotFoundException, while TryGetValue reports false.
    /// </summary>
    [HideInInspector]
    public Dictionary<long, Room> dictRoom = new Dictionary<long, Room>();

    [HideInInspector]
    public List<Room> listTrap = new List<Room>();

    [HideInInspector]
    public List<KillData> listKill = new List<KillData>();

    /// <summary>
    /// These unit lists are separate instances, and one Unit reference can sit in several of them.
    /// Removing it from one list leaves it in the others.
    /// </summary>
    [HideInInspector]
    public List<Unit> listAllUnit = new List<Unit>();

    [HideInInspector]
    public List<Unit> listAllMonster = new List<Unit>();

    [HideInInspector]
    public List<Unit> listAllHero = new List<Unit>();

    [HideInInspector]
    public List<Unit> listDeadMonster = new List<Unit>();

    public List<BattleText> listBattleText = new List<BattleText>();

    public List<BuffText> listBuffText = new List<BuffText>();

    public List<GameMsgBox> listGameMsgBox = new List<GameMsgBox>();

    private List<short> listTempCreateHero = new List<short>();

    private float fHeroCreateEndTimePer = 0.32f;

    [HideInInspector]
    public float fHeroCreateCycle = 1f;

    [HideInInspector]
    public float fHeroCreateRandFactor = 1f;

    private ObscuredLong uHitMW = 0L;

    private ObscuredFloat fHeroKillScore = 0f;

    private ObscuredFloat fEliteKillScore = 0f;

    private ObscuredFloat fBossKillScore = 0f;

    private float fTempHeroCreateTime = 59f;

    private float fBattleSpeedValue = 1f;

    /// <summary>
    /// Transform keys are compared by object instance, so two objects at the same position still
    /// get separate entries.
    /// </summary>
    public Dictionary<Transform, Vector2> dictStartPos = new Dictionary<Transform, Vector2>();

    /// <summary>
    /// Header attaches to the next field, so this group label sits above nTempNotoriety.
    /// </summary>
    [Header("Game Data")]
    private ObscuredInt nTempNotoriety = 0;

    private ObscuredInt nMaxHeroCreate = 100;

    [HideInInspector]
    public int nBossDays = 5;

    [HideInInspector]
    public int nBossIndex = -1;

    public List<Area> listPortal = new List<Area>();

    private Vector2 v2Temp = new Vector2(1f, 1f);

    private List<QuestData> listQuest = new List<QuestData>();

    private List<PlayerAreaData> listAreaData = new List<PlayerAreaData>();

    private List<Area> listCurrentArea = new List<Area>();

    /// <summary>
    /// A StringBuilder kept in a field holds its text between uses until it is cleared, so each new
    /// text must start with Clear. The same applies to sb below.
    /// </summary>
    private StringBuilder sbMWHP = new StringBuilder();

    public List<ScrollItemMessageBox> listWaitOpening = new List<ScrollItemMessageBox>();

    public ObscuredFloat fHeroBonus = 1f;

    public ObscuredFloat fHeroBossBattleBonus = 1f;

    private Dictionary<PowerKey, string> dictPowerDesc = new Dictionary<PowerKey, string>();

    public List<PlayerMonsterData> listSaveMonster = new List<PlayerMonsterData>();

    /// <summary>
    /// Both dungeon counts start at -1, below any real row or column count.
    /// </summary>
    private int nDungeonVerticalCount = -1;

    private int nDungeonHorizonCount = -1;

    private List<Unit> listUnitThorns = new List<Unit>();

    private List<Unit> listUnitSkillTarget = new List<Unit>();

    private List<Unit> listUnitAfterDamage = new List<Unit>();

    private List<SkillKey> listToAllies = new List<SkillKey>();

    private List<Unit> listFindTarget = new List<Unit>();

    private List<Unit> listFindTargetResult = new List<Unit>();

    private List<Unit> listAdjacentUnit = new List<Unit>();

    private List<Unit> listAreaUnit = new List<Unit>();

    private StringBuilder sb = new StringBuilder();

    private List<Unit> listGetTarget = new List<Unit>();

    private List<Unit> listGetTargetMulti = new List<Unit>();

    private UIActionType eTempUIAction = UIActionType.eNone;

    public List<PlayerMonsterData> listNonLocPlayerMon = new List<PlayerMonsterData>();

    [HideInInspector]
    public pageDefence.SortType monsterBatchSort = pageDefence.SortType.eHP;

    [HideInInspector]
    public List<PlayerMonsterData> listUnLocationMonsters = new List<PlayerMonsterData>();

    [HideInInspector]
    public int nSelectBatchMonsterPos = -1;

    private List<string> listAfterEventCmd = new List<string>();

    private EventKey eNextEventKey = EventKey.eNone;

    private int nTempEventSuccess = -1;

    private bool bDarkDealerEnd = true;

    [HideInInspector]
    public SceneType eNowSceneTypeMain = SceneType.eNone;

    [HideInInspector]
    public SceneType eNowSceneTypeSub = SceneType.eNone;

    private List<Unit> listUnitBattleTemp = new List<Unit>();

    private List<Unit> listUnitMovingTemp = new List<Unit>();

    private List<string> tutorialTextList = new List<string>();

    private List<Sprite> tutorialImageList = new List<Sprite>();

    public Dictionary<BuffKey, long> dictDungeonVisitBuff = new Dictionary<BuffKey, long>();

    /// <summary>
    /// Starts as opaque white, with every channel at 1.
    /// </summary>
    private Color clAutoAtk = new Color(1f, 1f, 1f, 1f);

    private Vector3 v3AutoAtk = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Builds a new Vector2 from fCardWidth and fCardHeight on each read. Vector2 is a value type,
    /// so changing the returned copy does not change the two fields.
    /// </summary>
    public Vector2 vCardSize
    {
        get
        {
            return new Vector2(this.fCardWidth, this.fCardHeight);
        }
    }

    /// <summary>
    /// Pool getter for listEquipmentSaleItem: returns a free, inactive entry, or grows the list by
    /// one clone.
    /// </summary>
    public ScrollItemActionStore nextEquipmentSaleItem
    {
        get
        {
            // Scans by index and stops at the first inactive item. With three items where only
            // index 1 is inactive, index 1 is returned. The getter does not activate the item, so
            // calling it again without activating returns the same item.
            for (int i = 0; i < this.listEquipmentSaleItem.Count; i++)
            {
                if (!this.listEquipmentSaleItem[i].gameObject.activeSelf)
                {
                    return this.listEquipmentSaleItem[i];
                }
            }

            // Reached only when every item is active. Element 0 must exist, or the indexer throws
            // ArgumentOutOfRangeException. Instantiate keeps the source's active state, so this
            // clone starts active like element 0.
            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listEquipmentSaleItem[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            // Passing false keeps the clone's local values instead of preserving its world
            // position. SetParent also places the clone last among its siblings.
            goClone.transform.SetParent(this.listEquipmentSaleItem[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            // Copies element 0's local position, so the clone sits on top of it until something
            // moves it.
            goClone.transform.localPosition = this.listEquipmentSaleItem[0].transform.localPosition;
            ScrollItemActionStore scClone = goClone.GetComponent<ScrollItemActionStore>();
            // The clone stays in the pool for good: with 3 busy items the list becomes 4, and
            // nothing here removes entries.
            this.listEquipmentSaleItem.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Same pool pattern over listEquipChangeList. A fresh clone comes back already active, because
    /// it copies active element 0.
    /// </summary>
    public ScrollItemCard itemEquipChange
    {
        get
        {
            for (int i = 0; i < this.listEquipChangeList.Count; i++)
            {
                if (!this.listEquipChangeList[i].gameObject.activeSelf)
                {
                    return this.listEquipChangeList[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listEquipChangeList[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listEquipChangeList[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listEquipChangeList[0].transform.localPosition;
            ScrollItemCard scClone = goClone.GetComponent<ScrollItemCard>();
            this.listEquipChangeList.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Private pool over listDarkDealerActionCard. It returns the ActionCard found on the cloned
    /// object, so the template must carry that component, or GetComponent yields null.
    /// </summary>
    private ActionCard nextDarkDealerActionCard
    {
        get
        {
            for (int i = 0; i < this.listDarkDealerActionCard.Count; i++)
            {
                if (!this.listDarkDealerActionCard[i].gameObject.activeSelf)
                {
                    return this.listDarkDealerActionCard[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listDarkDealerActionCard[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listDarkDealerActionCard[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listDarkDealerActionCard[0].transform.localPosition;
            ActionCard scClone = goClone.GetComponent<ActionCard>();
            this.listDarkDealerActionCard.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Pool over listDarkStoreCard, following the same scan-then-clone order as the getters above.
    /// </summary>
    public ScrollItemDarkStore nextDarkStoreCard
    {
        get
        {
            for (int i = 0; i < this.listDarkStoreCard.Count; i++)
            {
                if (!this.listDarkStoreCard[i].gameObject.activeSelf)
                {
                    return this.listDarkStoreCard[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listDarkStoreCard[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listDarkStoreCard[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listDarkStoreCard[0].transform.localPosition;
            ScrollItemDarkStore scClone = goClone.GetComponent<ScrollItemDarkStore>();
            this.listDarkStoreCard.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Pool over listTortureMaterialCard. Freeing a material card means deactivating its
    /// GameObject. Resetting its data is left to whoever fills it next.
    /// </summary>
    public ScrollItemCard itemTortureMaterial
    {
        get
        {
            for (int i = 0; i < this.listTortureMaterialCard.Count; i++)
            {
                if (!this.listTortureMaterialCard[i].gameObject.activeSelf)
                {
                    return this.listTortureMaterialCard[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listTortureMaterialCard[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listTortureMaterialCard[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listTortureMaterialCard[0].transform.localPosition;
            ScrollItemCard scClone = goClone.GetComponent<ScrollItemCard>();
            this.listTortureMaterialCard.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Pool over listMiniMapImg. Clones share element 0's parent, so all minimap items stay under
    /// one container.
    /// </summary>
    public ScrollItemMiniMap nextMiniMapItem
    {
        get
        {
            for (int i = 0; i < this.listMiniMapImg.Count; i++)
            {
                if (!this.listMiniMapImg[i].gameObject.activeSelf)
                {
                    return this.listMiniMapImg[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listMiniMapImg[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listMiniMapImg[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listMiniMapImg[0].transform.localPosition;
            ScrollItemMiniMap scClone = goClone.GetComponent<ScrollItemMiniMap>();
            this.listMiniMapImg.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Pool over listFreeSelectItem, returning the DicItem component of the chosen or cloned
    /// object.
    /// </summary>
    public DicItem nextFreeSelectItem
    {
        get
        {
            for (int i = 0; i < this.listFreeSelectItem.Count; i++)
            {
                if (!this.listFreeSelectItem[i].gameObject.activeSelf)
                {
                    return this.listFreeSelectItem[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listFreeSelectItem[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listFreeSelectItem[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listFreeSelectItem[0].transform.localPosition;
            DicItem scClone = goClone.GetComponent<DicItem>();
            this.listFreeSelectItem.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Pool over listMonsterSaleItem. It uses the same item type as the equipment sale pool but its
    /// own list, so the two pools never hand out each other's items.
    /// </summary>
    public ScrollItemActionStore nextMonsterSaleItem
    {
        get
        {
            for (int i = 0; i < this.listMonsterSaleItem.Count; i++)
            {
                if (!this.listMonsterSaleItem[i].gameObject.activeSelf)
                {
                    return this.listMonsterSaleItem[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listMonsterSaleItem[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listMonsterSaleItem[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listMonsterSaleItem[0].transform.localPosition;
            ScrollItemActionStore scClone = goClone.GetComponent<ScrollItemActionStore>();
            this.listMonsterSaleItem.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Pool over listHeroUpgradeItem, with the same precondition that element 0 exists before the
    /// first clone.
    /// </summary>
    public ScrollItemHeroUpgrade nextHeroUpgradeItem
    {
        get
        {
            for (int i = 0; i < this.listHeroUpgradeItem.Count; i++)
            {
                if (!this.listHeroUpgradeItem[i].gameObject.activeSelf)
                {
                    return this.listHeroUpgradeItem[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listHeroUpgradeItem[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listHeroUpgradeItem[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listHeroUpgradeItem[0].transform.localPosition;
            ScrollItemHeroUpgrade scClone = goClone.GetComponent<ScrollItemHeroUpgrade>();
            this.listHeroUpgradeItem.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Private pool over listSelectedRoomExchangeItem, the public list under the Room Exchange
    /// header.
    /// </summary>
    private ScrollItemPlayerRoom nextSelectRoomExchange
    {
        get
        {
            for (int i = 0; i < this.listSelectedRoomExchangeItem.Count; i++)
            {
                if (!this.listSelectedRoomExchangeItem[i].gameObject.activeSelf)
                {
                    return this.listSelectedRoomExchangeItem[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listSelectedRoomExchangeItem[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listSelectedRoomExchangeItem[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listSelectedRoomExchangeItem[0].transform.localPosition;
            ScrollItemPlayerRoom scClone = goClone.GetComponent<ScrollItemPlayerRoom>();
            this.listSelectedRoomExchangeItem.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Private pool over listSkillCngItem. This is a different list from listSeleCngItem, which
    /// only holds ScrollItemSkill references.
    /// </summary>
    private ScrollItemSkill nextSkillChnItem
    {
        get
        {
            for (int i = 0; i < this.listSkillCngItem.Count; i++)
            {
                if (!this.listSkillCngItem[i].gameObject.activeSelf)
                {
                    return this.listSkillCngItem[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listSkillCngItem[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listSkillCngItem[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listSkillCngItem[0].transform.localPosition;
            ScrollItemSkill scClone = goClone.GetComponent<ScrollItemSkill>();
            this.listSkillCngItem.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Pool over listChoiceMonCom, following the same scan-then-clone order.
    /// </summary>
    public ScrollItemCard itemChoiceMonCom
    {
        get
        {
            for (int i = 0; i < this.listChoiceMonCom.Count; i++)
            {
                if (!this.listChoiceMonCom[i].gameObject.activeSelf)
                {
                    return this.listChoiceMonCom[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listChoiceMonCom[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listChoiceMonCom[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listChoiceMonCom[0].transform.localPosition;
            ScrollItemCard scClone = goClone.GetComponent<ScrollItemCard>();
            this.listChoiceMonCom.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Pool over listSpecialMonsterModiMaterial. Each call either reuses an inactive card or adds
    /// one clone.
    /// </summary>
    public ScrollItemCard itemSpecialMonsterModiMaterial
    {
        get
        {
            for (int i = 0; i < this.listSpecialMonsterModiMaterial.Count; i++)
            {
                if (!this.listSpecialMonsterModiMaterial[i].gameObject.activeSelf)
                {
                    return this.listSpecialMonsterModiMaterial[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listSpecialMonsterModiMaterial[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listSpecialMonsterModiMaterial[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listSpecialMonsterModiMaterial[0].transform.localPosition;
            ScrollItemCard scClone = goClone.GetComponent<ScrollItemCard>();
            this.listSpecialMonsterModiMaterial.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Pool over listBattleRewardItem. Unlike most pools here, the clone is positioned at the
    /// parent's local origin instead of at element 0's position.
    /// </summary>
    private ScrollItemBattleReward nextBattleReward
    {
        get
        {
            for (int i = 0; i < this.listBattleRewardItem.Count; i++)
            {
                if (!this.listBattleRewardItem[i].gameObject.activeSelf)
                {
                    return this.listBattleRewardItem[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listBattleRewardItem[0].gameObject);
            // The as-cast yields null unless the clone's transform is a RectTransform. The next
            // line uses it directly, so the template must be a UI element.
            RectTransform rtClone = goClone.transform as RectTransform;
            rtClone.SetParent(this.listBattleRewardItem[0].transform.parent, false);
            rtClone.localScale = Vector2.one;
            // A clone starts at local (0,0). Element 0's local position is not copied here.
            rtClone.localPosition = Vector2.zero;
            ScrollItemBattleReward scClone = goClone.GetComponent<ScrollItemBattleReward>();
            this.listBattleRewardItem.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Pool over listDungeonInfoMonsters, copying element 0's local position like most getters
    /// above.
    /// </summary>
    public ScrollItemCard itemDungeonInfoMonster
    {
        get
        {
            for (int i = 0; i < this.listDungeonInfoMonsters.Count; i++)
            {
                if (!this.listDungeonInfoMonsters[i].gameObject.activeSelf)
                {
                    return this.listDungeonInfoMonsters[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listDungeonInfoMonsters[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listDungeonInfoMonsters[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listDungeonInfoMonsters[0].transform.localPosition;
            ScrollItemCard scClone = goClone.GetComponent<ScrollItemCard>();
            this.listDungeonInfoMonsters.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Reuses inactive message boxes but never creates new ones.
    /// </summary>
    public ScrollItemMessageBox nextMessageBox
    {
        get
        {
            for (int i = 0; i < this.listMessageBox.Count; i++)
            {
                if (!this.listMessageBox[i].gameObject.activeSelf)
                {
                    return this.listMessageBox[i];
                }
            }
            // Returned when every box is active or the list is empty, so callers must check for
            // null before use.
            return null;
        }
    }

    /// <summary>
    /// Pool over listEventReward, with the same scan, clone and append steps.
    /// </summary>
    public ScrollItemCard itemEventReward
    {
        get
        {
            for (int i = 0; i < this.listEventReward.Count; i++)
            {
                if (!this.listEventReward[i].gameObject.activeSelf)
                {
                    return this.listEventReward[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listEventReward[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listEventReward[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listEventReward[0].transform.localPosition;
            ScrollItemCard scClone = goClone.GetComponent<ScrollItemCard>();
            this.listEventReward.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Pool over listMWBuff, returning the ScrollItemPlayerBuff component of the reused or cloned
    /// object.
    /// </summary>
    public ScrollItemPlayerBuff itemMWBuff
    {
        get
        {
            for (int i = 0; i < this.listMWBuff.Count; i++)
            {
                if (!this.listMWBuff[i].gameObject.activeSelf)
                {
                    return this.listMWBuff[i];
                }
            }

            GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listMWBuff[0].gameObject);
            RectTransform rtClone = goClone.transform as RectTransform;
            goClone.transform.SetParent(this.listMWBuff[0].transform.parent, false);
            goClone.transform.localScale = Vector2.one;
            goClone.transform.localPosition = this.listMWBuff[0].transform.localPosition;
            ScrollItemPlayerBuff scClone = goClone.GetComponent<ScrollItemPlayerBuff>();
            this.listMWBuff.Add(scClone);
            return scClone;
        }
    }

    /// <summary>
    /// Differs from the other pools: it tests activeInHierarchy, so a text whose own flag is on but
    /// whose parent is inactive also counts as free and can be handed out.
    /// </summary>
    public BuffText nextBuffText
    {
        get
        {
            // Cleared first so that the null test below means that no free text was found on this
            // call.
            this.tempBufftext = null;
            for (int i = 0; i < this.listBuffText.Count; i++)
            {
                if (!this.listBuffText[i].gameObject.activeInHierarchy)
                {
                    tempBufftext = this.listBuffText[i];
                    break;
                }
            }
            if (tempBufftext == null)
            {
                // A clone is placed at the parent's local origin and copies element 0's scale,
                // instead of being set to scale one.
                GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listBuffText[0].gameObject);
                goClone.transform.SetParent(this.listBuffText[0].transform.parent, false);
                goClone.transform.localPosition = UnityEngine.Vector3.zero;
                goClone.transform.localScale = this.listBuffText[0].transform.localScale;
                this.tempBufftext = goClone.GetComponent<BuffText>();
                this.listBuffText.Add(this.tempBufftext);
            }
            // Returns the same reference now held in tempBufftext. The next call overwrites that
            // field, so hold the result in a local variable.
            return this.tempBufftext;
        }
    }
}
