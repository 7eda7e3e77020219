/*
 * Reads every game table once from JSON text assets under Resources/Data into static dictionaries,
 * each keyed by one row field, and builds from them sprites on the rows, rate totals, slot limits,
 * filtered lists and the base unlock lists. LoadData must run before any getter or query, since
 * most dictionaries are null until it assigns them, and bLoad turns true only once it has
 * finished. Getters return null, or a stated fallback, for keys a table lacks. The draw and grade
 * queries combine these tables with absent lists and the language option read from GC fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;
using CALMENO;

/// <summary>
/// The game's tables, read once from the JSON files in Resources, and the strings table.
/// </summary>
public partial class BData
{
    /// <summary>
    /// Set true only as the last step of LoadData, once every table, derived total and unlock list
    /// is in place; nothing in this class sets it back to false.
    /// </summary>
    public static bool bLoad = false;

    /// <summary>
    /// Starts as an empty dictionary, unlike the tables below, which stay null until LoadData
    /// assigns them; LoadData then replaces it with the loaded table keyed by sID.
    /// </summary>
    public static Dictionary<short, UnitData> dictUnit = new Dictionary<short, UnitData>();
    // The strings table of each language (GC.option.nLanguage): Strings.json, Strings_1.json, Strings_2.json.
    static List<Dictionary<string, string>> listStrings = new List<Dictionary<string, string>>();

    /// <summary>
    /// Each table is assigned by LoadData from the JSON file named there and keyed by the row field
    /// given there, so a row missing from the file is simply absent and the Get methods return null
    /// for it.
    /// </summary>
    public static Dictionary<RoomKey, RoomData> dictRoomKind;
    public static Dictionary<SkillKey, SkillData> dictSkill;
    public static Dictionary<BuffKey, BuffData> dictBuff;
    public static Dictionary<RelicKey, RelicData> dictRelic;
    public static Dictionary<short, EquipmentData> dictEquipment;
    public static Dictionary<PowerKey, PowerData> dictPower;
    public static Dictionary<BookKey, BookData> dictBook;
    public static Dictionary<MawangKey, MawangData> dictMawang;
    public static Dictionary<UnitSkinKey, UnitSkinData> dictUnitSkin;
    public static Dictionary<ValueKey, RebirthStoreData> dictRebirthStore;
    public static Dictionary<ValueKey, RebirthStorePackData> dictRebirthStorePack;
    public static Dictionary<ChallengeBattleKey, ChallengeBattleData> dictChallengeBattle;
    public static Dictionary<HeroUpgradeKey, HeroUpgradeCardData> dictHeroUpgrade;
    public static Dictionary<WorldKey, WorldData> dictWorld;
    public static Dictionary<MWRebirthKey, MWRebirthCharData> dictMWRebirthChar;
    public static Dictionary<TaskKey, ActionData> dictAction;
    public static Dictionary<BeyondTSKey, BeyondData> dictBeyond;
    public static Dictionary<TortureToolKey, TortureToolData> dictTortureTool;
    public static Dictionary<GoddessType, GoddessData> dictGoddess;
    public static Dictionary<int, BossBattleData> dictBossBattle;
    public static Dictionary<QuestType, QuestData> dictQuest;
    public static Dictionary<EventKey, EventData> dictEvent;
    public static Dictionary<EventKey, StartOptionData> dictStartOption;
    public static Dictionary<int, DifficultData> dictDifficult;
    public static Dictionary<LevelUpKey, LevelUpData> dictLevelUp;
    public static Dictionary<int, EggData> dictEgg;
    public static Dictionary<ActionStoreKey, ActionStoreData> dictActionStore;
    public static Dictionary<EventCmd, EventCmdData> dictEventCmd;

    // Weights of the grades 0-4 in a draw; GC.RefreshRebirthStoreFactor raises the room ones.
    public static int[] aryRoomGradeRate = new int[] { 100, 35, 10, 3, 1 };
    /// <summary>
    /// The weights GetRandomGrade draws with, indexed by grade. Only aryRoomGradeRate is public;
    /// this one is private and nothing here changes its entries, so draws through GetRandomGrade
    /// keep these odds.
    /// </summary>
    static readonly int[] aryGradeRate = new int[] { 100, 35, 10, 3, 1 };

    /// <summary>
    /// Computed once in LoadData and not updated afterwards.
    /// </summary>
    public static int nActionTotalRate;
    /// <summary>
    /// Recomputed on every SetUnlockList call, so it follows whichever worlds are in
    /// listUnlockWorld at that time.
    /// </summary>
    public static int nWorldTotalChance;
    // The most slots the rebirth store and the challenge rewards can ever give.
    public static int nTotalSuccessionMon;
    public static int nTotalSuccessionRoom;
    public static int nTotalMonsterContainer;
    public static int nTotalRoomContainer;
    public static int nTotalBanMonster;
    public static int nTotalBanRoom;
    public static int nTotalBanRelic;
    /// <summary>
    /// The lists from here to listEventStart are filled once in LoadData from fixed row flags and
    /// do not depend on what the player has unlocked.
    /// </summary>
    public static List<TortureToolKey> listBasicTortureTool = new List<TortureToolKey>();
    public static List<SkillKey> listLearableSkill = new List<SkillKey>();
    /// <summary>
    /// Unlike listUnlockRareEquip, this keeps only rows without bLock, whatever the player has
    /// unlocked, and SetUnlockList does not rebuild it.
    /// </summary>
    public static List<EquipmentData> listRareEquipment = new List<EquipmentData>();
    public static List<GoddessData> listRepeatGoddess = new List<GoddessData>();
    public static List<EventKey> listEventStart = new List<EventKey>();

    // What the player can get. Rows without bLock are in from the start; RefreshGameData adds the player's unlocks.
    public static List<UnitData> listUnlockMonster = new List<UnitData>();
    /// <summary>
    /// Units and rooms with a non-empty listRecipe go to the Modi lists and the others to the plain
    /// ones; SetUnlockList rebuilds all of these together.
    /// </summary>
    public static List<UnitData> listUnlockModiMonster = new List<UnitData>();
    public static List<UnitData> listUnlockMawang = new List<UnitData>();
    public static List<RoomData> listUnlockRoom = new List<RoomData>();
    public static List<RoomData> listUnlockModiRoom = new List<RoomData>();
    public static List<RoomData> listUnlockShrine = new List<RoomData>();
    public static List<RelicData> listUnlockRelic = new List<RelicData>();
    public static List<EquipmentData> listUnlockEquipment = new List<EquipmentData>();
    public static List<EquipmentData> listUnlockRareEquip = new List<EquipmentData>();
    public static List<WorldData> listUnlockWorld = new List<WorldData>();
    public static List<EventData> listUnlockEvent = new List<EventData>();
    public static List<BookData> listAbleBook = new List<BookData>();

    /// <summary>
    /// The order of steps matters: enum importers first so that enum names in the JSON can be read,
    /// then the tables, then sprites and derived values that read them, dictBeyondDesc before
    /// RefreshBeyondText, and bLoad last. A missing table file, a duplicate key or an unknown enum
    /// name throws and leaves loading unfinished with bLoad still false.
    /// </summary>
    public static void LoadData()
    {
        // The tables name enum members by their names.
        foreach (var type in typeof(BData).Assembly.GetTypes().Where(t => t.IsEnum))
            typeof(BData).GetMethod("RegisterEnum", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).MakeGenericMethod(type).Invoke(null, null);

        // Each strings file must be a single JSON object whose values are all strings, and it is
        // read before any table.
        listStrings = new[] { "Strings", "Strings_1", "Strings_2" }.Select(t => JsonMapper.ToObject<Dictionary<string, string>>(Load(t))).ToList();

        // Each call reads a JSON array of rows and keys them by the given field, so that field
        // must be unique within its file.
        dictUnit = LoadTable<short, UnitData>("Unit", d => d.sID);
        dictRoomKind = LoadTable<RoomKey, RoomData>("Room", d => d.eRoomKey);
        dictSkill = LoadTable<SkillKey, SkillData>("Skill", d => d.eID);
        dictBuff = LoadTable<BuffKey, BuffData>("Buff", d => d.eKey);
        dictRelic = LoadTable<RelicKey, RelicData>("Relic", d => d.eKey);
        dictEquipment = LoadTable<short, EquipmentData>("Equipment", d => d.sID);
        dictPower = LoadTable<PowerKey, PowerData>("Power", d => d.eKey);
        dictBook = LoadTable<BookKey, BookData>("Book", d => d.eKey);
        dictMawang = LoadTable<MawangKey, MawangData>("Mawang", d => d.eID);
        dictUnitSkin = LoadTable<UnitSkinKey, UnitSkinData>("UnitSkin", d => d.eKey);
        dictRebirthStore = LoadTable<ValueKey, RebirthStoreData>("RebirthStore", d => d.eKey);
        dictRebirthStorePack = LoadTable<ValueKey, RebirthStorePackData>("RebirthStorePack", d => d.eKey);
        dictChallengeBattle = LoadTable<ChallengeBattleKey, ChallengeBattleData>("ChallengeBattle", d => d.eKey);
        dictHeroUpgrade = LoadTable<HeroUpgradeKey, HeroUpgradeCardData>("HeroUpgrade", d => d.eKey);
        dictWorld = LoadTable<WorldKey, WorldData>("World", d => d.eKey);
        dictMWRebirthChar = LoadTable<MWRebirthKey, MWRebirthCharData>("MWRebirthChar", d => d.eID);
        dictAction = LoadTable<TaskKey, ActionData>("Action", d => d.eKey);
        dictBeyond = LoadTable<BeyondTSKey, BeyondData>("Beyond", d => d.eKey);
        dictTortureTool = LoadTable<TortureToolKey, TortureToolData>("TortureTool", d => d.eKey);
        dictGoddess = LoadTable<GoddessType, GoddessData>("Goddess", d => d.eType);
        dictBossBattle = LoadTable<int, BossBattleData>("BossBattle", d => d.nIdx);
        dictQuest = LoadTable<QuestType, QuestData>("Quest", d => d.eType);
        dictEvent = LoadTable<EventKey, EventData>("Event", d => d.eKey);
        dictStartOption = LoadTable<EventKey, StartOptionData>("StartOption", d => d.eKey);
        dictDifficult = LoadTable<int, DifficultData>("Difficult", d => d.nLevel);
        dictLevelUp = LoadTable<LevelUpKey, LevelUpData>("LevelUp", d => d.eKey);
        dictEgg = LoadTable<int, EggData>("Egg", d => d.nIdx);
        dictActionStore = LoadTable<ActionStoreKey, ActionStoreData>("ActionStore", d => d.eKey);
        dictEventCmd = LoadTable<EventCmd, EventCmdData>("EventCmd", d => d.eCmd);

        // Runs only after all tables exist, since it reads each row's image name and writes the
        // resolved sprite back onto that same row object.
        SetSprites();

        // The tree draws no boss or sub card at random (GC.ActionTree SetActionTree), so their rates are left out.
        nActionTotalRate = dictAction.Values.Where(d => d.eKey != TaskKey.eBossBattle && d.eType != TaskType.eSub).Sum(d => d.nRate);
        listBasicTortureTool = dictTortureTool.Values.Where(d => d.bBasic).Select(d => d.eKey).ToList();
        listLearableSkill = dictSkill.Values.Where(d => d.bLearn && d.bMonster).Select(d => d.eID).ToList();
        // Grade 3 and up counts as rare here, the same split SetUnlockList uses for equipment.
        listRareEquipment = dictEquipment.Values.Where(d => d.byGrade >= 3 && !d.bEvent && !d.bLock).ToList();
        listRepeatGoddess = dictGoddess.Values.Where(d => d.bRepeat).ToList();
        listEventStart = dictEvent.Values.Where(d => d.bStart).Select(d => d.eKey).ToList();

        // Each total is the listed rebirth store items' full value plus one challenge's reward
        // count at the given index. For example, a store item with nMax 3 and fValue 1 adds 3, and
        // a reward list of {1, 1, 2} read at index 2 adds 2.
        nTotalSuccessionMon = GetStoreTotal(ValueKey.eSuccessionMon, ValueKey.eSuccessionMon2, ValueKey.eSuccessionMon3) + GetRewardCnt(ChallengeBattleKey.eBreakIllusion, 2);
        nTotalSuccessionRoom = GetStoreTotal(ValueKey.eSuccessionRoom, ValueKey.eSuccessionRoom2, ValueKey.eSuccessionRoom3) + GetRewardCnt(ChallengeBattleKey.eEarthquake, 2);
        // eChoiceAB supplies both container totals, index 1 for monsters and index 2 for rooms.
        nTotalMonsterContainer = GetStoreTotal(ValueKey.eMonsterContainer, ValueKey.eMonsterContainer2) + GetRewardCnt(ChallengeBattleKey.eChoiceAB, 1);
        nTotalRoomContainer = GetStoreTotal(ValueKey.eRoomContainer, ValueKey.eRoomContainer2) + GetRewardCnt(ChallengeBattleKey.eChoiceAB, 2);
        // The three ban totals count only rebirth store items, with no challenge reward added.
        nTotalBanMonster = GetStoreTotal(ValueKey.eMonsterBan);
        nTotalBanRoom = GetStoreTotal(ValueKey.eRoomBan);
        nTotalBanRelic = GetStoreTotal(ValueKey.eRelicBan);

        // Keeps the untouched descriptions with their [V1] mark, because RefreshBeyondText
        // overwrites strDesc on the rows themselves.
        dictBeyondDesc = dictBeyond.Values.ToDictionary(d => d.eKey, d => d.strDesc);
        RefreshBeyondText();
        // Fills the unlock lists and nWorldTotalChance from the rows' lock flags alone.
        SetUnlockBase();
        bLoad = true;
    }

    /// <summary>
    /// Teaches LitJson to turn a JSON string into enum T by member name; Enum.Parse is
    /// case-sensitive here and throws on a name that T does not have.
    /// </summary>
    static void RegisterEnum<T>()
    {
        JsonMapper.RegisterImporter<string, T>(str => (T)Enum.Parse(typeof(T), str));
    }

    static string Load(string strTable)
    {
        // The asset must exist at Resources/Data under this name; Resources.Load returns null for
        // a missing one, and reading its text then throws.
        return Resources.Load<TextAsset>("Data/" + strTable).text;
    }

    /// <summary>
    /// Rows are added in file order, and Dictionary.Add throws on a second row with the same key
    /// rather than keeping either one.
    /// </summary>
    static Dictionary<K, V> LoadTable<K, V>(string strTable, Func<V, K> getKey)
    {
        var dict = new Dictionary<K, V>();
        foreach (var data in JsonMapper.ToObject<List<V>>(Load(strTable)))
            dict.Add(getKey(data), data);
        return dict;
    }

    /// <summary>
    /// Sums, over the given store keys, each item's nMax times fValue truncated to an int; a key
    /// not in the store table adds 0. For example, nMax 5 and fValue 0.5 give 2, since 2.5 is
    /// truncated.
    /// </summary>
    static int GetStoreTotal(params ValueKey[] arrKey)
    {
        return arrKey.Sum(k => dictRebirthStore.ContainsKey(k) ? (int)(dictRebirthStore[k].nMax * dictRebirthStore[k].fValue) : 0);
    }

    /// <summary>
    /// Returns the entry at index nDiff of the challenge's listRewardCnt. It gives 0 when the
    /// challenge is not in the table or its list is too short, e.g. a list of two entries read at
    /// nDiff 2.
    /// </summary>
    static int GetRewardCnt(ChallengeBattleKey eKey, int nDiff)
    {
        ChallengeBattleData data = GetChallengeBattle(eKey);
        return data != null && data.listRewardCnt.Count > nDiff ? data.listRewardCnt[nDiff] : 0;
    }

    /// <summary>
    /// Holds the descriptions as read from the file, keyed like dictBeyond; it is set once in
    /// LoadData and only read afterwards.
    /// </summary>
    static Dictionary<BeyondTSKey, string> dictBeyondDesc;

    /// <summary>
    /// Writes each beyond trait's value per point into its description.
    /// </summary>
    public static void RefreshBeyondText()
    {
        // Always starts from the kept template, so a later call after fValue changes writes the
        // new number instead of finding [V1] already gone. P0 shows a fraction as a whole percent
        // (0.15 as 15 percent) and N0 a whole number with group separators, both in the current
        // culture.
        foreach (var data in dictBeyond.Values)
            data.strDesc = dictBeyondDesc[data.eKey].Replace("[V1]", data.bPercent ? data.fValue.ToString("P0") : data.fValue.ToString("N0"));
    }

    /// <summary>
    /// Resolves each row's image name to a sprite through ResourceMgr and stores it on the row; the
    /// unit table and several others get no sprite here.
    /// </summary>
    static void SetSprites()
    {
        foreach (var d in dictRoomKind.Values) d.imgRoom = ResourceMgr.GetRoomSprite(d.strImg);
        foreach (var d in dictBuff.Values) d.icon = ResourceMgr.GetBuffIcon(d.strIcon);
        foreach (var d in dictRelic.Values) d.sprite = ResourceMgr.GetEtcSprite(d.strSprite);
        foreach (var d in dictEquipment.Values) d.sprite = ResourceMgr.GetEtcSprite(d.strSprite);
        foreach (var d in dictPower.Values) d.sprite = ResourceMgr.GetEtcSprite(d.strSprite);
        foreach (var d in dictBook.Values) d.icon = ResourceMgr.GetEtcSprite(d.strIcon);
        foreach (var d in dictUnitSkin.Values)
        {
            d.imgIcon = ResourceMgr.GetMWSprite(d.strIcon);
            d.imgIdle = ResourceMgr.GetMWSprite(d.strIdle);
        }
        foreach (var d in dictRebirthStore.Values) d.icon = ResourceMgr.GetEtcSprite(d.strIcon);
        foreach (var d in dictRebirthStorePack.Values) d.icon = ResourceMgr.GetEtcSprite(d.strIcon);
        foreach (var d in dictChallengeBattle.Values) d.thumb = ResourceMgr.GetEtcSprite(d.strThumb);
        foreach (var d in dictHeroUpgrade.Values) d.icon = ResourceMgr.GetEtcSprite(d.strIcon);
        foreach (var d in dictWorld.Values) d.icon = ResourceMgr.GetEtcSprite(d.strIcon);
        foreach (var d in dictAction.Values) d.spriteMini = ResourceMgr.GetEtcSprite(d.strSprite);
        foreach (var d in dictTortureTool.Values) d.icon = ResourceMgr.GetEtcSprite(d.strIcon);
        foreach (var d in dictEvent.Values) d.sprite = ResourceMgr.GetEtcSprite(d.strSprite);
        foreach (var d in dictStartOption.Values) d.sprite = ResourceMgr.GetEtcSprite(d.strSprite);
    }

    /// <summary>
    /// Fills the unlock lists with what needs no unlocking, before any player's state is read.
    /// </summary>
    static void SetUnlockBase()
    {
        // The six predicates, in SetUnlockList's parameter order, keep only rows whose bLock is
        // false.
        SetUnlockList(u => !u.bLock, r => !r.bLock, r => !r.bLock, e => !e.bLock, w => !w.bLock, e => !e.bLock);
    }

    /// <summary>
    /// Rebuilds every unlock list as a new list object, so any list handed out earlier keeps its
    /// old contents. Event units, rooms, relics and equipment never enter, whatever the predicates
    /// say; worlds and events are filtered by their predicate alone.
    /// </summary>
    static void SetUnlockList(Func<UnitData, bool> isUnit, Func<RoomData, bool> isRoom, Func<RelicData, bool> isRelic,
        Func<EquipmentData, bool> isEquip, Func<WorldData, bool> isWorld, Func<EventData, bool> isEvent)
    {
        var listUnit = dictUnit.Values.Where(u => !u.bEvent && isUnit(u)).ToList();
        // isMonster units are split by recipe, with none going to the plain list and any going to
        // the Modi list; mawang units are picked by eUnitType instead.
        listUnlockMonster = listUnit.Where(u => u.isMonster && u.listRecipe.Count == 0).ToList();
        listUnlockModiMonster = listUnit.Where(u => u.isMonster && u.listRecipe.Count > 0).ToList();
        listUnlockMawang = listUnit.Where(u => u.eUnitType == UnitType.eMawang).ToList();

        // RoomKey.eNone is always left out, along with event rooms.
        var listRoom = dictRoomKind.Values.Where(r => !r.bEvent && r.eRoomKey != RoomKey.eNone && isRoom(r)).ToList();
        listUnlockRoom = listRoom.Where(r => r.listRecipe.Count == 0).ToList();
        listUnlockModiRoom = listRoom.Where(r => r.listRecipe.Count > 0).ToList();
        // Shrines come only from the recipe-free rooms, so a shrine with a recipe lands in
        // listUnlockModiRoom and not here.
        listUnlockShrine = listUnlockRoom.Where(r => r.eRoomType == RoomType.eShrine).ToList();

        listUnlockRelic = dictRelic.Values.Where(r => !r.bEvent && isRelic(r)).ToList();
        var listEquip = dictEquipment.Values.Where(e => !e.bEvent && isEquip(e)).ToList();
        // Splitting at grade 3 puts each unlocked item in exactly one of these two lists.
        listUnlockEquipment = listEquip.Where(e => e.byGrade < 3).ToList();
        listUnlockRareEquip = listEquip.Where(e => e.byGrade >= 3).ToList();
        listUnlockWorld = dictWorld.Values.Where(isWorld).ToList();
        // For open worlds with nChance 10 and 30, the total computed next is 40.
        listUnlockEvent = dictEvent.Values.Where(isEvent).ToList();

        // Locked worlds are drawn apart (GC.ActionTree world roll), so only the open ones make the total.
        nWorldTotalChance = listUnlockWorld.Where(w => !w.bLock).Sum(w => w.nChance);
    }

    /// <summary>
    /// In the chosen language. A key missing from the strings table is shown as the key itself.
    /// </summary>
    public static string GetStrings(string strKey)
    {
        string str;
        // GC.option.nLanguage must be 0, 1 or 2, the indexes of the three loaded files; any other
        // value throws ArgumentOutOfRangeException.
        return listStrings[GC.option.nLanguage].TryGetValue(strKey, out str) ? str : strKey;
    }

    /// <summary>
    /// The shared lookup behind the typed getters returns the row for the key or null when the
    /// table has none, so callers must check for null; the class constraint is what allows null as
    /// the result.
    /// </summary>
    static V Get<K, V>(Dictionary<K, V> dict, K key) where V : class
    {
        V data;
        return dict.TryGetValue(key, out data) ? data : null;
    }

    /// <summary>
    /// The int ID is cast to short without a check, so an ID above 32767 wraps to a negative key;
    /// GetEquipment does the same.
    /// </summary>
    public static UnitData GetUnit(int sID) { return Get(dictUnit, (short)sID); }
    public static RoomData GetRoom(RoomKey eKey) { return Get(dictRoomKind, eKey); }
    public static SkillData GetSkill(SkillKey eKey) { return Get(dictSkill, eKey); }
    public static BuffData GetBuff(BuffKey eKey) { return Get(dictBuff, eKey); }
    public static RelicData GetRelic(RelicKey eKey) { return Get(dictRelic, eKey); }
    public static EquipmentData GetEquipment(int sID) { return Get(dictEquipment, (short)sID); }
    public static PowerData GetPower(PowerKey eKey) { return Get(dictPower, eKey); }
    public static BookData GetBook(BookKey eKey) { return Get(dictBook, eKey); }
    public static MawangData GetMawang(MawangKey eKey) { return Get(dictMawang, eKey); }
    public static UnitSkinData GetUnitSkinData(UnitSkinKey eKey) { return Get(dictUnitSkin, eKey); }
    public static RebirthStoreData GetRebirthStore(ValueKey eKey) { return Get(dictRebirthStore, eKey); }
    public static RebirthStorePackData GetRebirthStorePackData(ValueKey eKey) { return Get(dictRebirthStorePack, eKey); }
    public static ChallengeBattleData GetChallengeBattle(ChallengeBattleKey eKey) { return Get(dictChallengeBattle, eKey); }
    public static HeroUpgradeCardData GetHeroUpgradeData(HeroUpgradeKey eKey) { return Get(dictHeroUpgrade, eKey); }
    public static WorldData GetWorld(WorldKey eKey) { return Get(dictWorld, eKey); }
    public static MWRebirthCharData GetMWRebirthChar(MWRebirthKey eKey) { return Get(dictMWRebirthChar, eKey); }
    public static ActionData GetAction(TaskKey eKey) { return Get(dictAction, eKey); }
    public static BeyondData GetBeyondData(BeyondTSKey eKey) { return Get(dictBeyond, eKey); }
    public static TortureToolData GetTortureToolData(TortureToolKey eKey) { return Get(dictTortureTool, eKey); }
    public static GoddessData GetGoddessData(GoddessType eType) { return Get(dictGoddess, eType); }
    public static QuestData GetQuest(QuestType eType) { return Get(dictQuest, eType); }
    public static EventData GetEvent(EventKey eKey) { return Get(dictEvent, eKey); }
    public static StartOptionData GetStartOption(EventKey eKey) { return Get(dictStartOption, eKey); }
    public static LevelUpData GetLevelUp(LevelUpKey eKey) { return Get(dictLevelUp, eKey); }
    public static EggData GetEgg(int nIdx) { return Get(dictEgg, nIdx); }
    public static ActionStoreData GetActionStoreData(ActionStoreKey eKey) { return Get(dictActionStore, eKey); }

    /// <summary>
    /// Boss battles past the table repeat its last row.
    /// </summary>
    public static BossBattleData GetBossBattleData(int nIdx)
    {
        // Indices above the largest key map to it, so keys 1 to 10 with nIdx 15 read row 10. An
        // index at or below the largest that the table lacks gives null, and Keys.Max throws on an
        // empty table.
        return Get(dictBossBattle, Math.Min(nIdx, dictBossBattle.Keys.Max()));
    }

    /// <summary>
    /// Levels past the table keep the last row.
    /// </summary>
    public static DifficultData GetDifficultData(int nLevel)
    {
        // Negative levels read row 0 and levels above the largest key read that row, so keys 0 to
        // 20 with nLevel 25 read row 20; a level within range that the table lacks gives null.
        return Get(dictDifficult, Math.Clamp(nLevel, 0, dictDifficult.Keys.Max()));
    }

    /// <summary>
    /// Returns the table's strMsg, or the enum member's name when the command has no row.
    /// </summary>
    public static string GetEventCmdMsg(EventCmd eCmd)
    {
        EventCmdData data = Get(dictEventCmd, eCmd);
        return data != null ? data.strMsg : eCmd.ToString();
    }

    /// <summary>
    /// The MWRebirthCharData the demon lord's rebirth levels open, lowest level first.
    /// </summary>
    public static List<MWRebirthKey> GetMWRebirthChar(MawangKey eMawang)
    {
        // OrderBy is stable, so rows with equal nLv keep table order; an eMawang with no rows
        // gives an empty list.
        return dictMWRebirthChar.Values.Where(d => d.eMawang == eMawang).OrderBy(d => d.nLv).Select(d => d.eID).ToList();
    }

    /// <summary>
    /// Finds the mawang row whose sMonID is the given unit ID, taking the first match in dictionary
    /// order, or returns eNone when no row has it.
    /// </summary>
    public static MawangKey GetSIDToMawangKey(short sMonID)
    {
        MawangData data = dictMawang.Values.FirstOrDefault(d => d.sMonID == sMonID);
        return data != null ? data.eID : MawangKey.eNone;
    }

    /// <summary>
    /// Each get makes a new weighted draw, so two reads can give different options. With rates 3
    /// and 1 the total is 4 and nRand is 0 to 3; 0, 1 or 2 stop at the first option, while 3 passes
    /// it (3 - 3 = 0) and stops at the second. With no option of positive rate the range is 0 to 0,
    /// the loop returns nothing and the result is null.
    /// </summary>
    public static StartOptionData eRandomStartOption
    {
        get
        {
            // A draw weighted by nRate among the options that open the start.
            var list = dictStartOption.Values.Where(d => d.nRate > 0).ToList();
            int nRand = UnityEngine.Random.Range(0, list.Sum(d => d.nRate));
            foreach (var data in list)
            {
                if (nRand < data.nRate) return data;
                nRand -= data.nRate;
            }
            return null;
        }
    }

    /// <summary>
    /// Gives false both for a row that is not a buff and for a key missing from the table; IsDebuff
    /// works the same way on bDebuff.
    /// </summary>
    public static bool IsBuff(BuffKey eKey)
    {
        BuffData data = GetBuff(eKey);
        return data != null && data.bBuff;
    }

    public static bool IsDebuff(BuffKey eKey)
    {
        BuffData data = GetBuff(eKey);
        return data != null && data.bDebuff;
    }

    #region Grade
    /// <summary>
    /// Monsters the player can get with a grade from byMin to byMax; event and recipe monsters and the run's absent ones are left out.
    /// </summary>
    public static List<UnitData> GetMonsterByGrade(int byMin, int byMax)
    {
        // Both bounds are inclusive. listUnlockMonster already holds only non-event monsters
        // without a recipe, and GC.listAbsentMonster is matched by sID.
        return listUnlockMonster.FindAll(u => u.byGrade >= byMin && u.byGrade <= byMax && !GC.listAbsentMonster.Contains(u.sID));
    }

    /// <summary>
    /// The heroes of a battle: a general battle brings grades 0-2, the others grades 2 and up.
    /// </summary>
    public static List<UnitData> GetHeroByGrade(TaskKey eBattleKind)
    {
        // Grade 2 heroes appear in both sets. This reads the whole unit table, so heroes are not
        // limited by the unlock lists or by bLock.
        bool bGeneral = eBattleKind == TaskKey.eGeneralBattle;
        return dictUnit.Values.Where(u => u.isHero && !u.bEvent && u.eUnitType != UnitType.eHeroFallen
            && (bGeneral ? u.byGrade <= 2 : u.byGrade >= 2)).ToList();
    }

    /// <summary>
    /// Unlocked rooms of a grade that can be offered as building cards, less the run's absent ones.
    /// </summary>
    public static List<RoomData> GetRoomByGrade(int byGrade)
    {
        // Shrines and eWildStart rooms are never returned here, and the grade must match exactly.
        return listUnlockRoom.FindAll(r => r.byGrade == byGrade && r.eRoomType != RoomType.eShrine && r.eRoomType != RoomType.eWildStart && !GC.listAbsentRoom.Contains(r.eRoomKey));
    }

    /// <summary>
    /// Unlocked rooms of a type, less the run's absent ones; all of the type when every one is absent, as the
    /// events and the start index the list.
    /// </summary>
    public static List<RoomData> GetUnlockRoomByType(RoomType eType)
    {
        // If every unlocked room of the type is absent, the second search returns them all, so the
        // result is empty only when no unlocked room has that type.
        List<RoomData> list = listUnlockRoom.FindAll(r => r.eRoomType == eType && !GC.listAbsentRoom.Contains(r.eRoomKey));
        return list.Count > 0 ? list : listUnlockRoom.FindAll(r => r.eRoomType == eType);
    }

    public static List<RelicData> GetUnlockRelicByGrade(int byGrade)
    {
        // Repeat (bLoop) relics are left out here and come from the two methods below instead,
        // split at grade 3.
        return listUnlockRelic.FindAll(r => r.byGrade == byGrade && !r.bLoop && !GC.listAbsentRelic.Contains(r.eKey));
    }

    public static List<RelicKey> GetUnlockRepeatRelic()
    {
        // The run's absent relics are not filtered out of either repeat list.
        return listUnlockRelic.Where(r => r.bLoop && r.byGrade < 3).Select(r => r.eKey).ToList();
    }

    public static List<RelicKey> GetUnlockRepeatBossRelic()
    {
        return listUnlockRelic.Where(r => r.bLoop && r.byGrade >= 3).Select(r => r.eKey).ToList();
    }

    public static List<EquipmentData> GetUnlockEquipmentByGrade(int byGrade)
    {
        // The two lists are joined because unlocked items are split between them at grade 3, so an
        // item of any grade is found in one of them.
        return listUnlockEquipment.Concat(listUnlockRareEquip).Where(e => e.byGrade == byGrade && !GC.listAbsentEquipment.Contains(e.sID)).ToList();
    }

    /// <summary>
    /// One of the given grades, drawn by the grades' weights.
    /// </summary>
    public static byte GetRandomGrade(int[] arrGrade)
    {
        // Each entry of arrGrade is used as an index into the weights, so it must be 0 to 4.
        return DrawGrade(arrGrade, aryGradeRate);
    }

    public static byte GetRandomRoomGrade(List<int> listGrade)
    {
        // Draws with the public room weights, which can differ from the fixed ones.
        return DrawGrade(listGrade.ToArray(), aryRoomGradeRate);
    }

    /// <summary>
    /// Grades {0, 2} with weights 100 and 10 give a total of 110; nRand 105 is not below 100, drops
    /// to 5, which is below 10, so the result is grade 2. A grade listed twice counts its weight
    /// twice. An empty array returns 0 at once, and if the chosen weights sum to 0 the loop takes
    /// none and the last grade is returned.
    /// </summary>
    static byte DrawGrade(int[] arrGrade, int[] arrRate)
    {
        if (arrGrade.Length == 0) return 0;
        int nTotal = arrGrade.Sum(g => arrRate[g]);
        int nRand = UnityEngine.Random.Range(0, nTotal);
        foreach (int nGrade in arrGrade)
        {
            if (nRand < arrRate[nGrade]) return (byte)nGrade;
            nRand -= arrRate[nGrade];
        }
        return (byte)arrGrade[arrGrade.Length - 1];
    }
    #endregion

    /// <summary>
    /// Skills a unit of that side can learn and does not have yet.
    /// </summary>
    public static List<SkillKey> GetSkillByUnitType(List<SkillKey> listHave, bool bHero)
    {
        // listHave must not be null. With bHero the hero flag decides, otherwise the monster flag
        // does, and bLearn must be set in both cases.
        return dictSkill.Values.Where(s => s.bLearn && (bHero ? s.bHero : s.bMonster) && !listHave.Contains(s.eID)).Select(s => s.eID).ToList();
    }

    /// <summary>
    /// Reads to reach the book's next clear; the count goes on over the clears. Past the last clear
    /// it stays at the last one's, unless bTotal asks for the count without that limit.
    /// </summary>
    public static int GetMaxBookReadCnt(BookKey eKey, int nReadClearCnt, bool bTotal = false)
    {
        // With nReadCnt 5 and nMaxClear 3, clear counts 0, 1 and 2 give 5, 10 and 15; a count of 4
        // is capped at 2 and gives 15, or 25 with bTotal. eKey must be a key of the book table.
        BookData data = GetBook(eKey);
        int nClear = bTotal ? nReadClearCnt : Math.Min(nReadClearCnt, data.nMaxClear - 1);
        return data.nReadCnt * (nClear + 1);
    }

    #region Torture
    /// <summary>
    /// The tool's effect on a hero, 1 (none) to 6: the tool's nEffect, +2 on its weak races, -1 per two grades.
    /// </summary>
    public static int GetTortureEffect(short sHeroID, TortureToolKey eKey)
    {
        // A tool with nEffect 3 used on a weak race and a grade 5 hero gives 3 + 2 - 2 = 3, since
        // 5 / 2 is 2 in integer division. Both the tool and the hero must be in their tables.
        TortureToolData tool = GetTortureToolData(eKey);
        UnitData hero = GetUnit(sHeroID);
        int nEffect = tool.nEffect + (tool.listWeakRace.Contains(hero.eRace) ? 2 : 0) - hero.byGrade / 2;
        return Math.Clamp(nEffect, 1, 6);
    }

    public static string GetTortureEffectDesc(short sHeroID, TortureToolKey eKey)
    {
        TortureToolData tool = GetTortureToolData(eKey);
        int nEffect = GetTortureEffect(sHeroID, eKey);
        // The effect picks its description, capped at the last one, so effect 6 with four
        // descriptions reads index 3; [V1] is then replaced by the hero's name.
        return tool.arrEffectDesc[Math.Min(nEffect, tool.arrEffectDesc.Length) - 1].Replace("[V1]", GetUnit(sHeroID).strName);
    }
    #endregion

    #region Skin
    public static UnitSkinKey GetUnitWakeSkin(short sUnitIdx)
    {
        // Takes the first skin in table order for the unit that is not of the beyond type, or
        // eNone if there is none; GetUnitBeyondSkin takes the first beyond one instead.
        UnitSkinData data = dictUnitSkin.Values.FirstOrDefault(d => d.sUnitIdx == sUnitIdx && d.eType != UnitSkinType.eBeyond);
        return data != null ? data.eKey : UnitSkinKey.eNone;
    }

    public static UnitSkinKey GetUnitBeyondSkin(short sUnitIdx)
    {
        UnitSkinData data = dictUnitSkin.Values.FirstOrDefault(d => d.sUnitIdx == sUnitIdx && d.eType == UnitSkinType.eBeyond);
        return data != null ? data.eKey : UnitSkinKey.eNone;
    }

    /// <summary>
    /// The rebirth store item that unlocks the skin, ValueKey.eNone if none.
    /// </summary>
    public static ValueKey GetRebirthStoreSkinIitem(UnitSkinKey eKey)
    {
        // A store item matches when its strValue equals the skin key's enum name exactly.
        RebirthStoreData data = dictRebirthStore.Values.FirstOrDefault(d => d.eSubCategory == RebirthStoreCategory.eUnlockSkin && d.strValue == eKey.ToString());
        return data != null ? data.eKey : ValueKey.eNone;
    }

    public static RebirthStorePackData GetRebirthPackOfItem(ValueKey eItem)
    {
        // Returns the first pack whose listDetail holds the item, or null when none does.
        return dictRebirthStorePack.Values.FirstOrDefault(d => d.listDetail.Contains(eItem));
    }

    public static List<RebirthStorePackData> GetRebirthStorePackByCategory(RebirthStoreCategory eCategory)
    {
        return dictRebirthStorePack.Values.Where(d => d.eCategory == eCategory).ToList();
    }

    /// <summary>
    /// A skin is bought with its pack: the price is the maseog cost of the pack holding it, 0 if none sells it.
    /// </summary>
    public static int GetSkinPrice(UnitSkinKey eKey)
    {
        // Chains skin to store item to pack, so the price is 0 when no pack lists the item that
        // was found.
        RebirthStorePackData data = GetRebirthPackOfItem(GetRebirthStoreSkinIitem(eKey));
        return data != null ? data.nCost : 0;
    }
    #endregion
}
