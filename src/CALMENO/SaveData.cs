/*
 * Holds all player state as public fields with fresh-game defaults, so a new SaveData already
 * stands for a game with nothing chosen or unlocked. The run fields describe the current run,
 * while the account fields below outlive it. Progress counters use the anti-cheat library's
 * obscured types, which keep values encoded in memory and convert implicitly to and from int, long
 * and float. Every collection starts empty rather than null, so code can add to it or read it
 * without a null check.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    /// <summary>
    /// The player's saved state: the run in progress (cleared by GC.Rebirth) and what carries over
    /// between runs (unlocks, logs, rebirth records). Saved by SaveManager as JSON.
    /// </summary>
    public class SaveData
    {
        public string strVersion;
        public string strAccountID;

        // Run
        public bool bActive = false;
        public bool bBossKill = false;
        public bool bFinishMonsterCompose = false;
        /// <summary>
        /// A fresh save starts with no battle mode, mawang, world or challenge chosen, each enum at
        /// eNone.
        /// </summary>
        public BattleMode eBattleMode = BattleMode.eNone;
        public MawangKey eMawang = MawangKey.eNone;
        public WorldKey eNowWorld = WorldKey.eNone;
        public ChallengeBattleKey eChallengeBatteKey = ChallengeBattleKey.eNone;
        /// <summary>
        /// Stays at -1 while no challenge difficulty is set.
        /// </summary>
        public int nChallengeBattleDiff = -1;
        public ObscuredInt nDay = 0;
        /// <summary>
        /// A fresh run has 0 mana out of a cap of 10; these two are plain floats, unlike fMWHP.
        /// </summary>
        public float fMana = 0f;
        public float fMaxMana = 10f;
        public ObscuredFloat fMWHP = 0f;
        public long uDLRoom = 0;
        public PlayerMonsterData dataMW = null;

        // Task tree of the day: [x, y] cells, and the visited points as {{x, y}}.
        public TaskKey[,] eTaskTree = new TaskKey[11, 20];
        /// <summary>
        /// Each point is its own 1 by 2 array, with x at [0,0] and y at [0,1], on the 11 by 20
        /// eTaskTree grid, so x runs 0 to 10 and y 0 to 19. The list keeps the points in the order
        /// they were added.
        /// </summary>
        public List<int[,]> listTaskTreePoint = new List<int[,]>();
        /// <summary>
        /// Null in a fresh save, until a point is stored.
        /// </summary>
        public int[,] arrLastActionPoint = null;
        public EventKey eLastActionEventKey = EventKey.eNone;
        public ActionStoreKey eLastActionStoreItem = ActionStoreKey.eNone;

        // Keyed by uID
        public Dictionary<long, PlayerAreaData> dictAreaBlueprint = new Dictionary<long, PlayerAreaData>();
        public Dictionary<long, PlayerMonsterData> dictMonster = new Dictionary<long, PlayerMonsterData>();
        public Dictionary<long, PlayerPrisonerData> dictPrisoner = new Dictionary<long, PlayerPrisonerData>();
        public Dictionary<long, PlayerTortureData> dictTorture = new Dictionary<long, PlayerTortureData>();
        public Dictionary<long, PlayerHeroUpgradeData> dictHeroUpgrade = new Dictionary<long, PlayerHeroUpgradeData>();

        // Kept for the next run (succession): value 1 while kept.
        public Dictionary<PlayerMonsterData, int> dictSaveMonster = new Dictionary<PlayerMonsterData, int>();
        /// <summary>
        /// Keyed by the data object itself, not by its uID, so a lookup needs the same instance
        /// unless the type defines its own equality.
        /// </summary>
        public Dictionary<PlayerAreaData, int> dictSaveRoom = new Dictionary<PlayerAreaData, int>();

        public Dictionary<BookKey, PlayerBookData> dictBook = new Dictionary<BookKey, PlayerBookData>();
        public Dictionary<RelicKey, ObscuredInt> dictRelic = new Dictionary<RelicKey, ObscuredInt>();
        public Dictionary<SkillKey, int> dictMWSkill = new Dictionary<SkillKey, int>();
        public Dictionary<BuffKey, int> dictMWStat = new Dictionary<BuffKey, int>();
        public Dictionary<short, List<TortureToolKey>> dictTortureEffect2 = new Dictionary<short, List<TortureToolKey>>();
        public List<EventKey> listEvent = new List<EventKey>();
        public List<LevelUpKey> listLevelUp = new List<LevelUpKey>();
        public List<QuestType> listQuestFail = new List<QuestType>();
        public List<TortureToolKey> listUseTortureTool = new List<TortureToolKey>();
        public List<short> listUnlockUnitForEvent = new List<short>();
        public List<RoomKey> listUnlockRoomForEvent = new List<RoomKey>();
        public List<int> listClearBossBattle = new List<int>();

        // Values (mirrored in ObscuredPrefs by GC.SetInt/SetLong/SetFloat)
        public Dictionary<ValueKey, ObscuredInt> dictIntValues = new Dictionary<ValueKey, ObscuredInt>();
        /// <summary>
        /// Each value type has its own dictionary, so a ValueKey stored as an int is not found
        /// among the long, float or bool values; the booleans are plain bool, unlike the other
        /// three.
        /// </summary>
        public Dictionary<ValueKey, ObscuredLong> dictLongValues = new Dictionary<ValueKey, ObscuredLong>();
        public Dictionary<ValueKey, ObscuredFloat> dictFloatValues = new Dictionary<ValueKey, ObscuredFloat>();
        public Dictionary<ValueKey, bool> dictBoolValues = new Dictionary<ValueKey, bool>();

        // Account
        public Dictionary<MawangKey, PlayerRebirthData> dictRebirth = new Dictionary<MawangKey, PlayerRebirthData>();
        /// <summary>
        /// Keyed by store item and by challenge, the same key types as BData.dictRebirthStore and
        /// dictChallengeBattle, so the player's entries line up with the table rows.
        /// </summary>
        public Dictionary<ValueKey, PlayerRebirthStoreData> dictRebirthStore = new Dictionary<ValueKey, PlayerRebirthStoreData>();
        public Dictionary<ChallengeBattleKey, PlayerChallengeBattle> dictChallenge = new Dictionary<ChallengeBattleKey, PlayerChallengeBattle>();
        public Dictionary<ShopID, ObscuredInt> dictShop = new Dictionary<ShopID, ObscuredInt>();
        public Dictionary<QuestType, int> dictQuest = new Dictionary<QuestType, int>();
        public Dictionary<LogKey, int> dictLog = new Dictionary<LogKey, int>();
        public Dictionary<WorldKey, int> dictLogWorld = new Dictionary<WorldKey, int>();
        public List<string> listAttend = new List<string>();

        /// <summary>
        /// The short lists hold table sIDs, the key type of BData.dictUnit and dictEquipment; the
        /// others hold the enum keys of their tables.
        /// </summary>
        public List<short> listUnlockUnit = new List<short>();
        public List<RoomKey> listUnlockRoom = new List<RoomKey>();
        public List<RelicKey> listUnlockRelic = new List<RelicKey>();
        public List<short> listUnlockEquip = new List<short>();
        public List<SkillKey> listUnlockSkill = new List<SkillKey>();
        public List<EventKey> listUnlockEvent = new List<EventKey>();
        public List<TortureToolKey> listUnlockTortureTool = new List<TortureToolKey>();
        public List<UnitSkinKey> listUnlockUnitSkin = new List<UnitSkinKey>();
        public List<WorldKey> listUnlockWorld = new List<WorldKey>();

        /// <summary>
        /// Each category has a ban list and a separate ban-unlock list, and both start empty in a
        /// fresh save.
        /// </summary>
        public List<short> listBanMonster = new List<short>();
        public List<RoomKey> listBanRoom = new List<RoomKey>();
        public List<RelicKey> listBanRelic = new List<RelicKey>();
        public List<SkillKey> listBanSkill = new List<SkillKey>();
        public List<EventKey> listBanEvent = new List<EventKey>();
        public List<short> listBanUnlockMonster = new List<short>();
        public List<RoomKey> listBanUnlockRoom = new List<RoomKey>();
        public List<RelicKey> listBanUnlockRelic = new List<RelicKey>();
        public List<short> listBanUnlockEquip = new List<short>();
        public List<SkillKey> listBanUnlockSkill = new List<SkillKey>();
        public List<EventKey> listBanUnlockEvent = new List<EventKey>();

        // Seen once (dictionary)
        public List<short> listLogUnit = new List<short>();
        /// <summary>
        /// Heroes, prisoners and units each have their own seen list, although all of them hold
        /// short sIDs.
        /// </summary>
        public List<short> listLogHero = new List<short>();
        public List<short> listLogPrisoner = new List<short>();
        public List<RoomKey> listLogRoom = new List<RoomKey>();
        public List<RelicKey> listLogRelic = new List<RelicKey>();
        public List<short> listLogEquipment = new List<short>();
        public List<SkillKey> listLogSkill = new List<SkillKey>();
        public List<EventKey> listLogEvent = new List<EventKey>();
    }
}
