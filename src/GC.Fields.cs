/*
 * Holds the static state of GC: UI element sizes, save slots and options, lists of keys,
 * owned-content counts, dungeon bounds, and a long run of gameplay modifiers. Every field is
 * static, so all GC instances and any code that reaches GC share one copy for as long as the type
 * is loaded. Modifier defaults use two baselines: fields that start at 1 hold the identity for
 * multiplication, and fields that start at 0 hold the identity for addition. Obscured* fields come
 * from the CodeStage anti-cheat library, which keeps values masked in memory and converts
 * implicitly to and from plain numbers, so literals such as 0 or 0.1f assign to them directly.
 */
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public partial class GC : MonoBehaviour
{
    /// <summary>
    /// Starts at 0 and stays 0 until something assigns it, so any division by it before then would
    /// use a zero width.
    /// </summary>
    public static float fScreenWidth = 0f;

    // Rebirth store
    public static Vector2 vRebirthStoreSkinSize = new Vector2(261.3f, 354.9f);

    // Popup Battle Result
    public static Vector2 vTortureSize = new Vector2(224.8f, 155f);

    /// <summary>
    /// The compose and build-deck card sizes share a height of 300 and differ only in width, 224.8
    /// against 275.4.
    /// </summary>
    public static Vector2 vComposeCardSize = new Vector2(224.8f, 300f);
    public static Vector2 vBuildDeckCardSize = new Vector2(275.4f, 300f);

    // Level Up Popup
    public static Vector2 vLevelUpCardSize = new Vector2(224.8f, 180f);

    /// <summary>
    /// Both rebirth-store dictionaries start empty, and their indexers throw KeyNotFoundException
    /// for a ValueKey that was never added, so reads of keys that may be absent need TryGetValue or
    /// ContainsKey.
    /// </summary>
    public static Dictionary<ValueKey, ObscuredFloat> dictRebirthStoreFactor = new Dictionary<ValueKey, ObscuredFloat>();
    public static Dictionary<ValueKey, ObscuredInt> dictRebirthStoreTotalBuyCount = new Dictionary<ValueKey, ObscuredInt>();

    /// <summary>
    /// The listAbsent* collections are plain lists, so Contains is a linear scan and the same key
    /// can be added twice unless the caller checks first.
    /// </summary>
    public static List<RelicKey> listAbsentRelic = new List<RelicKey>();
    public static List<EventKey> listAbsentEvent = new List<EventKey>();
    /// <summary>
    /// Monsters and equipment are identified by a raw short here, while relics, events, rooms and
    /// skills have their own key types.
    /// </summary>
    public static List<short> listAbsentMonster = new List<short>();
    public static List<RoomKey> listAbsentRoom = new List<RoomKey>();
    public static List<short> listAbsentEquipment = new List<short>();
    public static List<SkillKey> listAbsentSkill = new List<SkillKey>();
    /// <summary>
    /// Both unit dictionaries map a short id to an int, and the type does not force them to agree.
    /// The NoTorturing variant can hold different numbers from dictHaveUnit for the same id.
    /// </summary>
    public static Dictionary<short, int> dictHaveUnitNoTorturing = new Dictionary<short, int>();
    public static Dictionary<short, int> dictHaveUnit = new Dictionary<short, int>();
    public static Dictionary<RoomKey, int> dictHaveRoom = new Dictionary<RoomKey, int>();
    /// <summary>
    /// Keyed by long, and the value is a PlayerTortureData reference that may be null if a null was
    /// stored.
    /// </summary>
    public static Dictionary<long, PlayerTortureData> dictCompleteTorture = new Dictionary<long, PlayerTortureData>();
    /// <summary>
    /// Starts as an empty list, so any consumer must handle zero waiting messages.
    /// </summary>
    public static List<MessageContent> listWaitMessage = new List<MessageContent>();

    /// <summary>
    /// Protected and static, so derived types share and can change these bounds. Y runs from -2 to
    /// 2, which is five rows if both ends are inclusive.
    /// </summary>
    protected static int nMaxDungeonX = 5;
    protected static int nMaxDungeonY = 2;
    protected static int nMinDungeonY = -2;
    /// <summary>
    /// Allocated with four entries, all 0, so valid indices are 0 to 3.
    /// </summary>
    protected static int[] arrRoomCount = new int[4];

    /// <summary>
    /// Holds 100 slots, indices 0 to 99. An index outside that range throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static SaveData[] temp = new SaveData[100];
    /// <summary>
    /// Created eagerly so current and option are not null when the type first loads.
    /// </summary>
    public static SaveData current = new SaveData();
    public static SaveOption option = new SaveOption();

    /// <summary>
    /// TaskKey.eNone is the resting value until a battle type is assigned.
    /// </summary>
    public static TaskKey eBattleType = TaskKey.eNone;
    public static int nTotalPackOpen = 0;

    public static UIActionType eDungeonUIType = UIActionType.eActionCardTree;

    public static List<short> listStore = new List<short>();

    public static List<ItemType> listBattleReward = new List<ItemType>();

    public static List<string> listCardSelector = new List<string>();

    public static List<PlayerAreaData> listDungeonSetData = new List<PlayerAreaData>();
    public static bool bDungeonSetToMonSet = false;

    public static int nRefreshStoreCnt = 0;

    /// <summary>
    /// Starts null, so every reader must check for null before dereferencing it.
    /// </summary>
    public static PlayerEquipmentData dataTempEquipment = null;

    public static bool bNewGame = false;
    public static bool bBossClear = false;

    /// <summary>
    /// Uses ObscuredInt, like the other prisoner, chance and gold fields here, so these values sit
    /// masked in memory while plain floats like fGoldSaleService do not.
    /// </summary>
    public static ObscuredInt nDungeonPrisoner = 0;

    public static ObscuredFloat fJailBreakChance = 0;
    public static ObscuredFloat fSoulCollectChance = 0;
    public static ObscuredFloat fSoulCollectChanceOutAlter = 0;

    public static ObscuredInt nDungeonVisitGold = 0;
    public static float fGoldSaleService = 1f;

    // account effect
    public static float fGoldBonus = 1f;
    /// <summary>
    /// fGoldBonus starts at 1 as a factor, while fSoulBonus starts at 0, so the two bonuses use
    /// different baselines.
    /// </summary>
    public static float fSoulBonus = 0f;
    public static ObscuredFloat fBonusNotoriety = 0;
    public static ObscuredInt nPowerCostInc = 0;
    public static ObscuredInt nPowerCostRed = 0;
    public static ObscuredInt nHaveFallenHeroCount = 0;
    public static ObscuredInt nHaveFallenHeroGrades = 0;
    public static ObscuredInt nBatchFallenHeroCount = 0;
    /// <summary>
    /// fMonNeedExpBonus starts at 1, while its neighbours start at 0.
    /// </summary>
    public static float fMonNeedExpBonus = 1f; // skill effect : % 단위로 계산을함.
    public static int nMaxSoulBonus = 0; // skill effect : % 단위로 계산을함.
    public static float fMaxSoulBonusRate = 0f; // relic effect : % 단위로 계산을함.
    public static int nUnlockWorldChance = 0; // skill effect : % 단위로 계산을함.
    public static int nMWComposeBonusCount = 0;
    public static int nMonUpgradableCount = 0;
    public static int nRoomUpgradableCount = 0;

    /// <summary>
    /// Static readonly, so these three values are fixed once the type initialises and cannot be
    /// reassigned. The compose step is fixed at 0, while the monster and room steps are both 0.04.
    /// </summary>
    public static readonly float fMWPowerUpPerCompose = 0f;
    public static readonly float fMonPowerUpPerUpgrade = 0.04f;
    public static readonly float fRoomPowerUpPerUpgrade = 0.04f;
    public static float fActiveSkillChanceBonus = 0f;
    public static float fTrapDmgToPoison = 0f;
    /// <summary>
    /// fTrapBonusDmgRate, fTrapBonusDmg, fTrapBonusDmgRateToHero and fSlowTrapBonusDmg start at 1,
    /// but fTrapBonusBuffRate starts at 0.
    /// </summary>
    public static float fTrapBonusDmgRate = 1f;

    public static float fTrapBonusDmg = 1f;

    public static float fTrapBonusDmgRateToHero = 1f;

    public static float fSlowTrapBonusDmg = 1f;

    public static float fTrapBonusBuffRate = 0f;

    /// <summary>
    /// fUnitBonusHP starts at 0, while every other unit stat and rate field below it starts at 1,
    /// so HP is on a different baseline from Atk, Def and Spd.
    /// </summary>
    public static float fUnitBonusHP = 0f;
    public static float fUnitBonusHPRate = 1f;
    public static float fUnitBonusAtk = 1f;
    public static float fUnitBonusAtkRate = 1f;
    public static float fUnitBonusDef = 1f;
    public static float fUnitBonusDefRate = 1f;
    public static float fUnitBonusSpd = 1f;
    public static float fUnitReduceSpd = 1f;
    public static float fMWBonusHP = 1f;
    public static float fMWBonusAtk = 1f;
    public static float fMWBonusDef = 1f;
    public static float fMonsterRdcDmg = 1f;
    public static float fMawangRdcDmg = 1f;
    public static float fHeroBonusSpd = 1f;

    public static float fMonGiantBonusAtk = 1f;
    public static float fRechargeManaSpd = 1f;
    public static float fHeroBonusHP = 1f;
    public static float fHeroBonusAtk = 1f;
    public static float fHeroIncPen = 1f;
    public static float fHeroBonusDef = 1f;
    public static float fHeroMoveSpd = 1f;
    public static float fHeroReduceSpd = 1f;
    /// <summary>
    /// The three hero damage-reduction fields start at 0, unlike the surrounding hero fields that
    /// start at 1.
    /// </summary>
    public static float fHeroReduceDmg = 0f;
    public static float fHeroReduceDmg2 = 0f;
    public static float fHeroReduceDmg3 = 0f;
    public static int nHeroBonusAttackCount = 0;
    /// <summary>
    /// Both size flags start false.
    /// </summary>
    public static bool bHeroBig = false;
    public static bool bAllBig = false;
    public static float fMonsterIncPen = 1f;
    public static float fShockStunChance = 0f;
    public static float fBattleUnitExpBonus = 0f;
    public static float fTrapDoubleDmgChance = 0f;
    public static float fHeroRoamingRate = 0f;
    /// <summary>
    /// ObscuredBool keeps the altar and prison flags masked, and false converts implicitly.
    /// </summary>
    public static ObscuredBool bHaveAlter = false;
    public static ObscuredBool bHavePrison = false;
    public static int nCorruptOnTrap = 0;
    public static int nCurseWeakVulnerableOnTrap = 0;
    public static int nHateOnSoulCollect = 0;
    public static int nHateTrapOnSoulCollect = 0;
    public static bool bMaxDebuffCount = false;
    public static bool bStiffOnShock = false;
    public static bool bShieldReflectShock = false;
    public static int nSeedBeShield = 0;
    public static int nMWAttackTargetPlus = 0;
    public static bool bMWDefPerDLRoomHero = false;
    public static float fHeroDmgOnStun = 0f;
    public static ObscuredInt nStartManaInc = 0;
    public static float fManaRegenBonus = 1f;
    public static float fMonsterExpBonus = 1f;
    public static float fFacilityExpBonus = 1f;
    public static bool bTrapMaxDmg = false;
    /// <summary>
    /// The trap-kill rewards split into a float chance plus int amounts, all starting at 0.
    /// </summary>
    public static float fGainSoulChanceOnTrapKill = 0f;
    public static int nGainSoulOnTrapKill = 0;
    public static int nGainGoldOnTrapKill = 0;
    public static float fPreventReduceBetrayChance = 0f;
    public static float fVampToDamage = 0f;
    public static float fVampHealToArmor = 0f;
    public static float fPreventReduceVampChance = 0f;
    public static float fAddRagePropVampOnBloodlust = 0f;
    public static float fVampOverHealToRegen = 0f;
    public static float fVampAbsorbDamage = 0f;
    public static float fUndeadHealHP = 0f;
    public static float fUndeadAddShieldChance = 0f;
    public static float fCorpsebombActivatedChanceOnDamaged = 0f;
    public static float fImmortalRageEfficiency = 0f;
    public static float fCorpsebombExpandChanceToNearArea = 0f;
    public static float fCorpsebombEfficiency = 0f;
    public static float fMoreRageAdded = 0f;
    public static float fUnforgivingReduceTakeDmg = 0f;
    public static float fPreventReduceRageChance = 0f;
    public static float fAddUnforgivingChanceOnAttack = 0f;
    public static float fEnemyRageEfficiency = 0f;
    public static float fRageEfficiency = 0f;
    public static float fBurnReduceArmor = 0f;
    public static float fReduceEnemyHealAmount = 0f;
    public static float fIgnoreEnemyEvadeChance = 0f;
    public static float fReduceEnemyHasteEfficiency = 0f;
    public static float fBurnAddDmgOnDealDmg = 0f;
    public static float fSeedAddSeedChance = 0f;
    public static int nStartSeed = 0;
    public static float fRegenAddDmg = 0f;
    public static float fAddDmgToArmor = 0f;
    public static float fRegenRemoveDebuff = 0f;
    public static float fHealAmount = 0f;
    public static float fFrostbiteEfficiency = 0f;
    public static float fDazeEfficiency = 0f;
    public static float fSlowReduceMoveSpd = 0f;
    public static float fDazeMakeMissOnAttack = 0f;
    public static float fTrapMakeFrostbiteChance = 0f;
    public static float fTrapMakeSlowChance = 0f;
    public static float fAddRechargeOnDamaged = 0f;
    public static float fShockAddDmgToArmor = 0f;
    public static float fShockAddStiff = 0f;
    public static float fLeakageAddStiff = 0f;
    public static float fPreventPoisonReduce = 0f;
    public static float fPoisonEfficiency = 0f;
    public static float fPoisonTrapPowerUp = 0f;
    public static float fRageAddPoison = 0f;
    public static float fAddDmgToStiff = 0f;
    public static float fReduceEnemyPoisonEfficiency = 0f;
    public static int nGainBetrayOnAttack = 0;
    public static float fHeroGainAtkRageOnAttack = 0f;
    public static float fMonsterGainAtkRageOnAttack = 0f;
    public static float fMonGainPoisonOnAttack = 0f;
    public static float fHeroGainRegenOnEnterRoom = 0f;
    /// <summary>
    /// Starts at 5 rather than either neutral value, while fDecadencePriceSale starts at 1.
    /// </summary>
    public static float fDecadencePriceIncPerFallenHero = 5f;
    public static float fDecadencePriceSale = 1f;

    /// <summary>
    /// Readonly base of 0.5. The four compose experience fields after it are mutable and start at
    /// 0.
    /// </summary>
    public static readonly float fComposeExpBase = 0.5f;
    public static float fUnitComposeExp = 0f;
    public static float fUnitComposeExpBonus = 0f;
    public static float fMWComposeExp = 0f;
    public static float fMWComposeExpBonus = 0f;
    /// <summary>
    /// The berserk damage-taken factor starts at 1.5, while the haste and block factors next to it
    /// start at 1.
    /// </summary>
    public static float fMonsterBerserkTakeDmg = 1.5f;
    public static float fMonsterHasteTakeDmg = 1f;
    public static float fMonsterBlockTakeDmg = 1f;
    public static float fMonsterFullLifeBonusDmg = 0f;
    public static float fMonsterDeadlyBonusDmg = 0f;
    public static float fMonsterFocusBonusDmg = 1f;
    public static float fFixMonsterHasteValue = 1f;
    public static float fFixHeroHasteValue = 1f;
    public static float fMonsterHasteIncAspUpper = 1f;
    public static float fMonsterHasteIncAspPerStack = 1f;
    public static float fMonsterHasteIncAspPerStackMax = 1f;
    public static float fMonsterAddHasteChanceOnAttackBurn = 0f;
    public static int nMonsterAddHasteOnAttackBurn = 0;
    public static int nMonsterUnforgivingOnDealStun = 0;
    /// <summary>
    /// Each hero status damage-taken factor here starts at 1.
    /// </summary>
    public static float fHeroBurnTakeDmg = 1f;
    public static float fHeroFearTakeDmg = 1f;
    public static float fHeroStunTakeDmg = 1f;
    public static float fHeroStiffTakeDmg = 1f;
    public static float fHeroObeyTakeDmg = 1f;
    public static float fHeroVulnerableTakeDmg = 1f;
    public static float fMonsterVulnerableTakeDmg = 1f;
    public static float fHeroCharmTakeDmg = 1f;
    public static float fHeroToHeroDmg = 1f;
    public static float fObeyToObeyDmg = 1f;
    public static float fHeroWeakRdcAtk = 1f;
    public static float fHeroFeebleRdcDef = 1f;
    public static float fHeroSlowRdcAsp = 1f;
    public static float fMonsterSlowRdcAsp = 1f;
    public static float fHeroObeyEfficiency = 1f;
    public static float fHeroObeyTeamDmg = 1f;
    public static float fHeroObeyEnemyDmg = 1f;
    /// <summary>
    /// These int counters all start at 0, as do the on-hero-dead gains below.
    /// </summary>
    public static int nHeroRechargeOnDamagedBlind = 0;
    public static int nHeroFearOnEnter = 0;
    public static int nHeroWeakOnEnter = 0;
    public static int nHeroDazeOnEnter = 0;
    public static int nHeroPoisonOnEnter = 0;
    public static int nHeroCorruptOnEnter = 0;
    public static int nHeroVunerableOnEnter = 0;
    public static int nBossBattleVictoryGold = 0;
    /// <summary>
    /// All double-effect flags start false.
    /// </summary>
    public static bool bHeroDoubleBurn = false;
    public static bool bHeroDoubleSlow = false;
    public static bool bHeroDoublePoison = false;
    public static bool bHeroDoubleShock = false;
    public static bool bHeroDoubleCorpsebomb = false;
    public static int nMonGainWeakOnHeroDead = 0;
    public static int nMonGainVulnerableOnHeroDead = 0;
    public static int nMonGainStunOnHeroDead = 0;
    public static int nMonGainStiffOnHeroDead = 0;
    public static int nHeroGainUndeadOnHeroDead = 0;
    public static int nHeroGainSwiftOnHeroDead = 0;
    public static int nHeroGainHateOnAttack = 0;
    public static int nStiffAllOnMWRoomEnter = 0;
    public static float fReduceManaOnHeroDead = 0f;
    public static float fMWRageBeArmor = 0f;
    public static float fMWHealOnRage = 0f;
    public static float fMWMoreRageOnFocus = 0f;
    public static float fAtkToRageOnHaste = 0f;
    public static int nAbsorbAddFocus = 0;
    public static int nCharmAddFocus = 0;
    public static int nCharmAddVulnerable = 0;
    public static int nVampAddRage = 0;
    public static int nAbsorbAddBlock = 0;
    public static int nBurnReduceDef = 0;
    public static int nSlowAddFrostbite = 0;
    public static float fHeroTrapIgnore = 0f;
    public static float fMonsterAttackMiss = 0f;
    public static float fMWEvadeRate = 0f;
    public static int nMWVampAddHate = 0;
    public static int nMWHateOnMonDead = 0;
    public static float fMWTakeDmgOnPower = 0f;
    public static bool bMWGainHatePerManaConsume = false;
    public static float fWhipCharmObeyDmgIncPerBetray = 0f;
    public static int nObeyAddCharm = 0;
    public static float fReboundIncAtk = 0f;
    public static float fMWSeedChanceOnTrapEnter = 0f;
    public static float fThnboltIncDmgPerRecharge = 0f;
    public static bool bMWGiveShockOnAttack = false;
    public static bool bMWGivePoisonOnAttack = false;

    /// <summary>
    /// Readonly base values. Frostbite, daze and slow each have a mutable counterpart below that
    /// starts at the same number (0.01, 2 and 0.6), so the starting value stays available after the
    /// mutable one changes.
    /// </summary>
    public static readonly float fFrostbiteBaseEffect = 0.01f;
    public static readonly float fDazeBaseEffect = 2f;      // 추가 데미지
    public static readonly float fSlowMoveSpeedBaseEffect = 0.6f; // 60퍼센트 감소
    public static readonly float fShockBaseDamage = 1f;  // 수치당 1씩 증가
    public static readonly float fPoisonBaseDamage = 1f;

    /// <summary>
    /// The poison and shock fields here start at 1, not at the readonly base fields, although the
    /// bases are also 1.
    /// </summary>
    public static float fPoisonHeroDamage = 1f;         // 독 초당 데미지 (hero vs monster)
    public static float fPoisonMonDamage = 1f;
    public static float fShockBonusDmg = 1f;
    public static float fFrostbiteEffect = 0.01f;
    public static float fDazeEffect = 2f;      // 추가 데미지
    public static float fSlowMoveSpeedEffect = 0.6f; // 60퍼센트 감소
    /// <summary>
    /// A plain float starting at 0.1.
    /// </summary>
    public static float fAbsorbHPLimit = 0.1f;
    /// <summary>
    /// Starts at 0.1 and is masked in memory, while the confuse chance next to it is a plain float
    /// starting at 0.
    /// </summary>
    public static ObscuredFloat fBetrayReverseChance = 0.1f;
    public static float fConfuseReverseChance = 0f;
    public static bool bThornsDoubleDmg = false;
    public static bool bThornsTargetArea = false;
    /// <summary>
    /// Every fBonusBuff* factor starts at 1.
    /// </summary>
    public static float fBonusBuffRageHero = 1f;
    public static float fBonusBuffRageMonster = 1f;
    public static float fBonusBuffRegenMonster = 1f;
    public static float fBonusBuffArmorMonster = 1f;
    public static float fBonusBuffBurnHero = 1f;
    public static float fBonusBuffPoisonHero = 1f;
    public static float fBonusBuffCorpseHero = 1f;
    public static float fBonusBuffShockHero = 1f;
    public static float fMWHealBonus = 1f;
    /// <summary>
    /// The ignore-immunity chances start at 0.
    /// </summary>
    public static float fIgnorePosionImmune = 0f;
    public static float fIgnoreBetrayImmune = 0f;
    public static float fIgnoreCharmImmune = 0f;
    public static float fAddCharmChanceOnHeroAttackHero = 0f;
    public static bool bMWPreventReduceVampOnFullHP = false;
    public static bool bMonsterAttackFixToSingleTarget = false;

    /// <summary>
    /// Both dictionaries are keyed by long. A value list in dictAdjacentArea must be created and
    /// stored before items are added to it, because the dictionary does not create lists.
    /// </summary>
    public static Dictionary<long, BattleAreaData> dictBattleArea = new Dictionary<long, BattleAreaData>();
    public static Dictionary<long, List<long>> dictAdjacentArea = new Dictionary<long, List<long>>();
    public static List<long> listAdjacentAlter = new List<long>();

    // 영웅 강화 카드 카운트
    public static Dictionary<HeroUpgradeKey, int> dictHeroUpgradeCardCnt = new Dictionary<HeroUpgradeKey, int>();

    // 영웅 강화 실제 카운트
    public static ObscuredInt nPHUSaveCnt = 0;

    // 영웅 강화 카드를 Cmd 별로 정리
    public static Dictionary<HeroUpgradeCmd, List<HeroUpgradeKey>> dictPlayerHeroUpgradeByCmd = new Dictionary<HeroUpgradeCmd, List<HeroUpgradeKey>>();

    /// <summary>
    /// Starts false, like bBossClear and bNewGame.
    /// </summary>
    public static bool bLoadDefence = false;

    public static float fHighestDmg = 0f;

    /// <summary>
    /// nRefDay is an ObscuredInt, while uRefSoul and nRefGold are ObscuredLong, so the latter two
    /// hold 64-bit values whatever their prefixes suggest.
    /// </summary>
    public static ObscuredInt nRefDay = 0;
    public static ObscuredLong uRefSoul = 0;
    public static ObscuredLong nRefGold = 0;

    public static readonly int nLvMaseog = 10;
    /// <summary>
    /// Fixed at 3000 once the type initialises.
    /// </summary>
    public static readonly ObscuredInt nMaxRebirthLv = 3000;

    /// <summary>
    /// Unity rich-text template: replacing "[TEXT]" with, for example, "+5" yields
    /// "&lt;color='#00ff00'&gt;+5&lt;/color&gt;", which renders green. strNoUpg gives the same
    /// substitution with no colour.
    /// </summary>
    private static string strUpg = "<color='#00ff00'>[TEXT]</color>";
    private static string strNoUpg = "[TEXT]";

    /// <summary>
    /// These three hero stats start at 0 and are masked in memory.
    /// </summary>
    public static ObscuredFloat fHeroHealth = 0f;
    public static ObscuredFloat fHeroAttack = 0f;
    public static ObscuredFloat fHeroSpeed = 0f;

    public static List<MWRebirthKey> listMWRebirth = new List<MWRebirthKey>();

    /// <summary>
    /// Both dictionaries use int keys and start empty. Reading a missing key through the indexer
    /// throws.
    /// </summary>
    public static Dictionary<int, float> dictDifficultFactor = new Dictionary<int, float>();
    public static Dictionary<int, bool> dictDifficultCheck = new Dictionary<int, bool>();

    /// <summary>
    /// Private, so only GC members can read or fill it, and it starts empty.
    /// </summary>
    private static Dictionary<BookKey, string> dictBookDesc = new Dictionary<BookKey, string>();
}
