/*
 * Sets up and resets one run of the game: it builds the demon lord (Mawang) record for a new run,
 * lays out the starting dungeon grid and fills it with rooms, monsters, relics and starting
 * resources, then saves. SetStartData records the chosen mode and difficulty and hands off to
 * Rebirth, which clears the per-run counters, collections and state held in current before
 * rebuilding them. Static helpers compute trap and room values from BData room rows plus the
 * shared trap bonus fields, clamping upgrade levels at 10. Rebirth and user level values are read
 * and written through the shared value table, and GetTaskByFixedFate maps a fixed grid row and
 * column to the task found there.
 */
using System;
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

public partial class GC : MonoBehaviour
{
    [HideInInspector]
    public static string strVersion;
    public static DateTime dateTargetAttendTime;

    public static Tooltip tooltip;
    public static TooltipScroll tooltipScroll;

    private static Dictionary<string, int> lg = new Dictionary<string, int>();
    private static Dictionary<string, int> lh;

    /// <summary>
    /// Despite the name, this returns the device's own UTC clock and does not query any server.
    /// </summary>
    public static DateTime dateServerTime
    {
        get
        {
            return DateTime.UtcNow;
        }
    }

    /// <summary>
    /// Largest nGridX among all blueprint areas except the dark road. It starts from 0, so an empty
    /// blueprint or one with only negative columns yields 0. Each read copies the dictionary values
    /// into a new list.
    /// </summary>
    private static int nNowMaxDungeonX
    {
        get
        {
            int nIdx = 0;
            List<PlayerAreaData> listArea = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
            for (int i = 0; i < listArea.Count; ++i)
            {
                if (listArea[i].eRoomID.Equals(RoomKey.eDarkRoad))
                {
                    continue;
                }
                if (nIdx < listArea[i].nGridX)
                {
                    nIdx = listArea[i].nGridX;
                }
            }
            return nIdx;
        }
    }
    /// <summary>
    /// Largest nGridY among non-dark-road areas, with the same 0 floor and the same list copy on
    /// each read as the X version.
    /// </summary>
    public static int nNowMaxDungeonY
    {
        get
        {
            int nIdx = 0;
            List<PlayerAreaData> listArea = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
            for (int i = 0; i < listArea.Count; ++i)
            {
                if (listArea[i].eRoomID.Equals(RoomKey.eDarkRoad))
                {
                    continue;
                }
                if (nIdx < listArea[i].nGridY)
                {
                    nIdx = listArea[i].nGridY;
                }
            }
            return nIdx;
        }
    }
    /// <summary>
    /// Starts at 0 and only lowers, so the result is the minimum of 0 and every non-dark-road
    /// nGridY, never positive. With the starting rows -1..1 it returns -1.
    /// </summary>
    public static int nNowMinDungeonY
    {
        get
        {
            int nIdx = 0;
            List<PlayerAreaData> listArea = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
            for (int i = 0; i < listArea.Count; ++i)
            {
                if (listArea[i].eRoomID.Equals(RoomKey.eDarkRoad))
                {
                    continue;
                }
                if (nIdx > listArea[i].nGridY)
                {
                    nIdx = listArea[i].nGridY;
                }
            }
            return nIdx;
        }
    }

    /// <summary>
    /// Fixed gold cap of 1,000,000, returned as a long.
    /// </summary>
    public static long nMaxGold
    {
        get
        {
            return 1000000;
        }
    }

    // 마지막으로 무슨 힘 했는지 ㅇㅇ
    public static PowerKey eLastPower
    {
        get
        {
            return option.eLastPower;
        }
        // Each assignment writes straight through to the option data and saves it immediately.
        set
        {
            option.eLastPower = value;
            SaveManager.OptionDataSave();
        }
    }

    // VIP 결제권 효과.. VIP를 띄우도록 하자
    public static bool isVIP
    {
        // Read from the protected prefs key on every access and not cached.
        get
        {
            return ObscuredPrefs.GetBool("VIP");
        }
    }

    /// <summary>
    /// A save counts as an ongoing run only when it is active, holds Mawang data and that Mawang
    /// still has HP above zero.
    /// </summary>
    public static bool CheckPlaying(SaveData data)
    {
        return data.bActive && data.dataMW != null && data.fMWHP > 0.00f;
    }

    /// <summary>
    /// Entry point for a new run. It records mode, Mawang and challenge settings on current, builds
    /// a fresh level-0 Mawang monster, resolves the real difficulty, refreshes game data and calls
    /// Rebirth. Random seeding happens afterwards, so random picks inside Rebirth use whatever
    /// generator state existed before.
    /// </summary>
    public static void SetStartData(BattleMode eBattleMode, MawangKey eMawang, int nDiff, UnitSkinKey eMWSkin,
         ChallengeBattleKey eChallengeBattle = CALMENO.ChallengeBattleKey.eNone, int nChallengeDiff = -1, Dictionary<BeyondTSKey, int> dictBeyond = null)
    {
        current.eNowWorld = WorldKey.eNone;

        current.eMawang = eMawang;
        current.eBattleMode = eBattleMode;
        current.eChallengeBatteKey = eChallengeBattle;
        current.nChallengeBattleDiff = nChallengeDiff;

        // Guarantees a rebirth record exists for this Mawang before dataRebirth is read below.
        if (!current.dictRebirth.ContainsKey(current.eMawang))
        {
            current.dictRebirth.Add(current.eMawang, new PlayerRebirthData());
        }

        MawangData mawang = BData.GetMawang(eMawang);
        UnitData mawangData = BData.GetUnit(mawang.sMonID);

        //MW
        PlayerMonsterData dataMawang = new PlayerMonsterData();
        dataMawang.uID = 0;
        dataMawang.uBattleArea = 0;
        dataMawang.nNewExp = 0;
        dataMawang.sID = mawang.sMonID;
        dataMawang.nUpgrade = 0;
        dataMawang.bUpgrade = false;
        // Starting skills are copied from the unit template of the Mawang's monster ID.
        dataMawang.listSkill.AddRange(mawangData.listStartSkill);

        // The chosen skin is stored on the new Mawang and also as the last played skin on its
        // rebirth record.
        dataRebirth.eLastPlaySkin = dataMawang.eSkinKey = eMWSkin;
        RefreshMWRebirth();

        int nDifficulty = nDiff;
        // In challenge mode a non-negative index selects a difficulty from the challenge's own
        // list, overriding nDiff. For example, nChallengeDiff 2 takes listDifficult[2]. A negative
        // index keeps nDiff.
        if (eBattleMode == BattleMode.eChallenge && nChallengeDiff >= 0)
        {
            nDifficulty = BData.GetChallengeBattle(eChallengeBattle).listDifficult[nChallengeDiff];
        }

        //부활 미루기
        RefreshAbsent();

        BData.ResetMWUnlockItem();
        BData.RefreshGameData();

        // The notoriety carried over is 0 here, so a fresh start adds no points from it.
        Rebirth(dataMawang, 0f, nDifficulty, dictBeyond);

        System.Random rand = new System.Random();
        // System.Random.Next's upper bound is exclusive, so the stored key lies in 1000..99999.
        SetInt(ValueKey.eRandomKey, rand.Next(1000, 100000));
        // Unity's generator is seeded only after Rebirth, from GetRandomSeed with no specific
        // random key.
        UnityEngine.Random.InitState(GetRandomSeed(RandomKey.eNone, 0));
    }
    /// <summary>
    /// Creates the rebirth record for this Mawang on first access and replaces a null beyond-stat
    /// dictionary with an empty one, so callers can index the result without null checks. This
    /// mutates current.dictRebirth.
    /// </summary>
    public static PlayerRebirthData GetMWRebirthData(MawangKey eMawang)
    {
        if (!current.dictRebirth.ContainsKey(eMawang))
        {
            current.dictRebirth.Add(eMawang, new PlayerRebirthData());
        }
        PlayerRebirthData data = current.dictRebirth[eMawang];
        // Also covers records whose dictionary was set to null, for example by Rebirth storing a
        // null dictBeyond.
        if (data.dictBeyondStat == null)
        {
            data.dictBeyondStat = new Dictionary<BeyondTSKey, int>();
        }

        return data;
    }

    /// <summary>
    /// Resets all per-run state and rebuilds the starting dungeon. Steps: zero the counters, clear
    /// the collections, install the Mawang and its HP, lay out the grid, place entrance, shrine and
    /// bonus rooms, spawn monsters, grant gold and relics, count the starting rooms and monsters,
    /// then save. Later steps read what earlier ones built, such as the grid bounds and the
    /// starting battle room ID.
    /// </summary>
    public static void Rebirth(PlayerMonsterData dataMawang, float fLastNotoriety, int nDiffi, Dictionary<BeyondTSKey, int> dictBeyond)
    {
        // UID counters restart at 1, so IDs assigned in this run begin again from 1.
        current.bActive = true;

        //기본 데이터
        SetLong(ValueKey.eMonsterUID, 1);
        SetLong(ValueKey.eBluePrintUID, 1);

        // 영웅 UID
        SetLong(ValueKey.eHeroUpgradeUID, 1);

        //기본 자원
        SetLong(ValueKey.eGold, 0);

        //난이도
        SetInt(ValueKey.eDifficult, nDiffi);

        SetLong(ValueKey.eEliteHeroKill, 0);
        SetLong(ValueKey.eNormalHeroKill, 0);
        SetLong(ValueKey.eEventPass, 0);
        SetLong(ValueKey.eMWRein, 0);
        SetLong(ValueKey.eRoomRein, 0);
        SetLong(ValueKey.eGetMonEquipment, 0);
        SetLong(ValueKey.eRoomChange, 0);
        SetLong(ValueKey.eMonsterCompose, 0);

        SetInt(ValueKey.eStoreBuyEgg, 0);
        SetInt(ValueKey.eStoreBuyMonCompose, 0);
        SetInt(ValueKey.eStoreBuyMWCompose, 0);
        SetInt(ValueKey.eStoreBuyBuild, 0);
        SetInt(ValueKey.eStoreBuyRoomModi, 0);
        SetInt(ValueKey.eStoreBuyMonModi, 0);
        SetInt(ValueKey.eStoreBuyEquipChange, 0);
        SetInt(ValueKey.eStoreBuyEquipPack, 0);
        SetInt(ValueKey.eStoreBuyRoomLvUp, 0);
        SetInt(ValueKey.eStoreBuyMonLvUp, 0);
        SetInt(ValueKey.eEventBuyRelic, 0);

        SetInt(ValueKey.eChangeUnitSkill, 0);
        SetInt(ValueKey.eExtract, 0);
        SetInt(ValueKey.eResearch, 0);

        SetInt(ValueKey.eBeginRoom, 0);
        SetInt(ValueKey.eBeginMonster, 0);

        SetInt(ValueKey.eMWBonusComposeCount, 0);
        SetBool(ValueKey.eScoreUnlimitFromIntMaximum, true);

        SetLog(LogKey.eChallengeEarthquakeRemoveRoom, 0);

        //몬스터 및 마왕 관련 보너스 스탯 초기화
        SetFloat(ValueKey.eMonsterHP, 0);
        SetFloat(ValueKey.eMonsterHPRate, 0);
        SetFloat(ValueKey.eMonsterATK, 0);
        SetFloat(ValueKey.eMonsterATKRate, 0);
        SetFloat(ValueKey.eMonsterDEF, 0);
        SetFloat(ValueKey.eMonsterDEFRate, 0);
        SetFloat(ValueKey.eTrapDamage, 0);
        SetFloat(ValueKey.eTrapDamageRate, 0);
        SetFloat(ValueKey.eTrapBuffRate, 0);
        SetFloat(ValueKey.eMWComposeBonusStat, 0);

        // 기타
        SetInt(ValueKey.eMakeFallenHeroGrade, 0);
        SetInt(ValueKey.eConsciousnessMonGrade, 0);

        // 날짜
        SetInt(ValueKey.eGetDragonEggDay, -1);

        //이벤트-구매 수량
        SetInt(ValueKey.eBuyPrisonerByEvent, 0);
        SetInt(ValueKey.eBuyDreamByEvent, 0);

        // 이벤트 - 영혼 수확
        SetLong(ValueKey.eHarvestSoul, 0);

        // 이벤트 - 흡혈사냥 - 업적
        SetLong(ValueKey.eKillHeroByMW, 0);

        // 이벤트 - 공기 흡수 - 업적
        SetLong(ValueKey.eKillHeroForGene, 0);

        // 이벤트 - 최후의 발악 - 업적
        SetLong(ValueKey.eKillStateVulnerableHero, 0);

        // 이벤트 - 세계수의 씨앗 - 업적
        SetInt(ValueKey.eEnterWorldTreeSeeding, 0);

        // 이벤트 - 분노의 석상 - 업적
        SetInt(ValueKey.eGetLockAngerStatueDays, 0);

        //클리어
        current.arrLastActionPoint = null;
        current.eLastActionEventKey = EventKey.eNone;
        current.eLastActionStoreItem = ActionStoreKey.eNone;
        current.bFinishMonsterCompose = false;
        SetLog(LogKey.eSpecialModiMonOneGame, 0);
        SetLog(LogKey.eSpecialModiRoomOneGame, 0);

        //내가 부술 수 있는 보스건물 수
        nBossBattle = 0;
        // Per-run battle counters reset alongside the stored values above.
        nSpecialBattle = 0;
        nGeneralBattle = 0;

        current.dictMonster.Clear();
        current.dictMWSkill.Clear();
        current.dictAreaBlueprint.Clear();
        current.dictRelic.Clear();

        //마왕용 스탯 초기화
        current.dictMWStat.Clear();

        //이벤트
        current.listEvent.Clear();

        //강화 내역
        current.listLevelUp.Clear();

        //강화 영웅 구매
        current.dictHeroUpgrade.Clear();

        //인연 스토리
        current.listQuestFail.Clear();

        //백과사전
        current.dictBook.Clear();

        //포로
        current.dictPrisoner.Clear();

        //고문
        current.dictTorture.Clear();

        //이룑고문 도구 사용
        current.listUseTortureTool.Clear();

        //이벤트로 해금된 유닛
        current.listUnlockUnitForEvent.Clear();

        //이벤트로 해금된 시설
        current.listUnlockRoomForEvent.Clear();

        current.listClearBossBattle.Clear();

        nDay = 0;

        // A new run starts with a mana cap of 10 and, further down, 0 current mana.
        current.fMaxMana = 10f;

        //최초 레벨업 - HP/공/방/스킬
        current.listLevelUp.Add(LevelUpKey.eLVHP1);
        // Each run starts with the first HP, ATK, DEF and skill level-ups already owned.
        current.listLevelUp.Add(LevelUpKey.eLVATK1);
        current.listLevelUp.Add(LevelUpKey.eLVDEF1);
        current.listLevelUp.Add(LevelUpKey.eLVSKILL1);

        // 초월
        if (dictBeyond != null)
        {
            // Keys with a zero or negative value are gathered first and removed afterwards,
            // because removing entries while enumerating the dictionary would throw.
            List<BeyondTSKey> listKey = new List<BeyondTSKey>();

            foreach (var dictInfo in dictBeyond)
            {
                if (dictInfo.Value <= 0)
                {
                    listKey.Add(dictInfo.Key);
                }
            }

            for (int i = 0; i < listKey.Count; i++)
            {
                dictBeyond.Remove(listKey[i]);
            }
        }
        // The caller's dictionary is stored as is, and may be null. The next read through
        // dataRebirth or GetMWRebirthData replaces null with an empty dictionary.
        dataRebirth.dictBeyondStat = dictBeyond;

        //부활 처리
        AddLong(ValueKey.eRebirth, 1);

        nRebirthPt += (long)fLastNotoriety;
        fMana = 0;

        //행운 + 계승 - 쇼핑몰에서 수치를 어느 정도 가져오다.
        if (GetRebirthStoreFactor(ValueKey.eSuccessionSkillCnt) > 0
            && current.dataMW != null
            && current.dataMW.listSkill.Count > 0)
        {
            // When the succession store factor is positive, one random skill of the previous
            // Mawang is added to the new one. This must run before current.dataMW is replaced on
            // the next line, because afterwards the old skill list is gone.
            dataMawang.listSkill.Add(current.dataMW.listSkill[GetRandom(0, current.dataMW.listSkill.Count)]);
        }

        current.dataMW = dataMawang;

        // The CareMawang challenge forces level 0. Otherwise the level is the rebirth level plus
        // both start-level store factors, each truncated to int. For example, rebirth level 3 with
        // factors 2.0 and 1.0 gives level 6.
        if (isPlayingChallenge(ChallengeBattleKey.eCareMawang))
        {
            current.dataMW.nLevel = (ObscuredInt)0;
        }
        else
        {
            current.dataMW.nLevel = (ObscuredInt)(nRebirthLv +
                (int)GetRebirthStoreFactor(CALMENO.ValueKey.eMWStartLv) + (int)GetRebirthStoreFactor(CALMENO.ValueKey.eMWStartLv2));
        }

        // HP is filled from statMW.fCalcHP once the new Mawang and its level are in place.
        current.fMWHP = (ObscuredFloat)statMW.fCalcHP;

        //리스폰 유닛 잘못되지 않게 방 넣어준다
        long uStartUnitRoom = 0;
        // At difficulty check 16 the center tile (0,0) starts as a protect room instead of empty.
        RoomKey eFirstWorldTreeTile = RoomKey.eNone;
        if (CheckDifficult(16))
        {
            eFirstWorldTreeTile = RoomKey.eProtect;
        }
        // Starting grid: columns X 0..2 by rows Y -1..1, all empty except the battle room at
        // (1,0), plus the dark road at (3,0). Starting monsters spawn in the battle room.
        SetAreaBlueprint(0, 1, RoomKey.eNone);
        SetAreaBlueprint(0, 0, eFirstWorldTreeTile);
        SetAreaBlueprint(0, -1, RoomKey.eNone);

        SetAreaBlueprint(1, 1, RoomKey.eNone);
        uStartUnitRoom = SetAreaBlueprint(1, 0, RoomKey.eBattle);
        SetAreaBlueprint(1, -1, RoomKey.eNone);

        SetAreaBlueprint(2, 1, RoomKey.eNone);
        SetAreaBlueprint(2, 0, RoomKey.eNone);
        SetAreaBlueprint(2, -1, RoomKey.eNone);

        current.uDLRoom = SetAreaBlueprint(3, 0, RoomKey.eDarkRoad);

        // 확장층 모두 소환.
        if (!isPlayingChallenge(ChallengeBattleKey.ePoorTenant))
        {
            // Each unit of the expand store factor adds one expansion, except in the PoorTenant
            // challenge. The float factor is compared with the int counter, so 2.5 runs three
            // times.
            for (int i = 0; i < GetRebirthStoreFactor(ValueKey.eDungeonExpand); ++i)
            {
                PlayerDungeonExpand();
            }
        }

        // 입구방 위치 찾기 - 2중 포문
        List<PlayerAreaData> listPlayerAreaData = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        // A value of 0 means that entrance area was not found, since UIDs start at 1.
        long uStartEntranceRoom = 0;
        long uLastEntranceRoom = 0;

        //현재 맥스 던전Y
        int nMaxY = GC.nNowMaxDungeonX; //XY가 뒤바뀐 바람에.. 용서하십쇼...
        // nMaxY holds the largest X column, taken from nNowMaxDungeonX. nMinY and nCurY are the
        // lowest and highest rows. With the base grid they are 2, -1 and 1, since the dark road
        // column is excluded.
        int nMinY = GC.nNowMinDungeonY;
        int nCurY = GC.nNowMaxDungeonY;

        // Finds the areas at the outermost column's lowest row and highest row. For the base grid
        // these are (2,-1) and (2,1). If both rows are equal, only the last-entrance ID is set,
        // because of the else-if.
        for (int i = 0; i < listPlayerAreaData.Count; ++i)
        {
            if (listPlayerAreaData[i].nGridX == nMaxY && listPlayerAreaData[i].nGridY == nMinY)
            {
                uLastEntranceRoom = listPlayerAreaData[i].uID;
            }
            else if (listPlayerAreaData[i].nGridX == nMaxY && listPlayerAreaData[i].nGridY == nCurY)
            {
                uStartEntranceRoom = listPlayerAreaData[i].uID;
            }

            // The search stops as soon as both areas are found.
            if (uStartEntranceRoom > 0 && uLastEntranceRoom > 0)
            {
                break;
            }
        }

        // 난이도3 이상일 경우 감옥, 제단 해금.
        if (nDifficult >= 11)
        {
            // At difficulty 11 or more, a prison goes on the highest-row entrance and an altar on
            // the lowest-row entrance.
            CreateNewPlayerRoom(uStartEntranceRoom, GetNewPlayerRoom(RoomKey.ePrison));
            CreateNewPlayerRoom(uLastEntranceRoom, GetNewPlayerRoom(RoomKey.eAltar));
        }

        //이건 무조건 섞고 한다.
        listPlayerAreaData = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);

        //사원 태내 비전 6개 시작 보유 Difficult
        List<RoomData> listFavorRoom = BData.GetUnlockRoomByType(RoomType.eShrine);
        // Places GetDifficultValue(6) random shrine rooms. Each placement needs an empty area left
        // in the list, otherwise the retry loop below keeps picking forever.
        for (int i = 0; i < GetDifficultValue(6); ++i)
        {
            // Picks areas at random until one with no room is found. Rejected picks stay in the
            // list, so they can be drawn again.
            PlayerAreaData area = listPlayerAreaData[GetRandom(0, listPlayerAreaData.Count)];
            while (area.eRoomID != RoomKey.eNone)
            {
                area = listPlayerAreaData[GetRandom(0, listPlayerAreaData.Count)];
            }
            // The used area leaves the local list so later placements cannot reuse it.
            listPlayerAreaData.Remove(area);

            RoomData room = listFavorRoom[GetRandom(0, listFavorRoom.Count)];
            CreateNewPlayerRoom(area.uID, GetNewPlayerRoom(room.eRoomKey));
            // Each shrine type is drawn at most once per run, because it is removed after use.
            listFavorRoom.Remove(room);
        }
        // 세계수의 씨앗 시작 보너스 방
        if (CheckDifficult(16))
        {
            // Same empty-area pick as above, adding one extra protect room at difficulty check 16.
            PlayerAreaData area = listPlayerAreaData[GetRandom(0, listPlayerAreaData.Count)];
            while (area.eRoomID != RoomKey.eNone)
            {
                area = listPlayerAreaData[GetRandom(0, listPlayerAreaData.Count)];
            }
            listPlayerAreaData.Remove(area);
            CreateNewPlayerRoom(area.uID, GetNewPlayerRoom(RoomKey.eProtect));
        }

        //몬스터 생성
        CreateNewPlayerMonster(GetNewPlayerMonsterData(101, uStartUnitRoom));
        // Every run starts with two monsters of ID 101 and two of ID 104 in the starting battle
        // room.
        CreateNewPlayerMonster(GetNewPlayerMonsterData(101, uStartUnitRoom));
        CreateNewPlayerMonster(GetNewPlayerMonsterData(104, uStartUnitRoom));
        CreateNewPlayerMonster(GetNewPlayerMonsterData(104, uStartUnitRoom));

        // 계승
        if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && CheckMWRebirth(MWRebirthKey.eLilithSuccubus))
        {
            // Inheritance bonuses each add monsters to the battle room. Most are blocked in the
            // BreakIllusion challenge, but the Phoenix, Ice Golem and the two Viper rewards
            // further down are not.
            CreateNewPlayerMonster(GetNewPlayerMonsterData(12, uStartUnitRoom));
        }
        // 계승의 파편
        if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && CheckMWRebirth(MWRebirthKey.eLilithSuccubus2))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(12, uStartUnitRoom));
            CreateNewPlayerMonster(GetNewPlayerMonsterData(12, uStartUnitRoom));
        }
        // 계승-뱀파이어
        if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && CheckMWRebirth(MWRebirthKey.eElizabethVampire))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(23, uStartUnitRoom));
        }
        // 계승-뱀파이어의 파편
        if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && CheckMWRebirth(MWRebirthKey.eElizabethVampire2))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(23, uStartUnitRoom));
            CreateNewPlayerMonster(GetNewPlayerMonsterData(23, uStartUnitRoom));
        }
        // 계승-사신
        if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && CheckMWRebirth(MWRebirthKey.eRebeccaReaper))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(18, uStartUnitRoom));
        }
        // 계승-부유해진 농노
        if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && CheckMWRebirth(MWRebirthKey.eRebeccaRich))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(22, uStartUnitRoom));
        }
        // 계승-엠마
        if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && CheckMWRebirth(MWRebirthKey.eEmmaMino))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(1, uStartUnitRoom));
        }
        // 계승-엠마의 파편
        if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && CheckMWRebirth(MWRebirthKey.eEmmaMino2))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(1, uStartUnitRoom));
            CreateNewPlayerMonster(GetNewPlayerMonsterData(1, uStartUnitRoom));
        }
        // 이벤트 : 타니아 - 불사조
        if (CheckMWRebirth(MWRebirthKey.eTaniaPhoenix))
        {
            // Granted regardless of challenge, unlike the neighbouring inheritance rewards.
            CreateNewPlayerMonster(GetNewPlayerMonsterData(132, uStartUnitRoom));
        }
        // 이벤트 : 타니아 - 이프리트
        if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && CheckMWRebirth(MWRebirthKey.eTaniaIfrit))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(16, uStartUnitRoom));
        }
        // 이벤트 : 플로리알 - 님프
        if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && CheckMWRebirth(MWRebirthKey.eFlorialNymph))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(5, uStartUnitRoom));
        }
        // 이벤트 : 플로리알 - 엔시언트
        if (!isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && CheckMWRebirth(MWRebirthKey.eFlorialEnt))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(4, uStartUnitRoom));
        }
        // 이벤트 : 마리엘 - 아이스 골렘
        if (CheckMWRebirth(MWRebirthKey.eMaryelleIceGolem))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(121, uStartUnitRoom));
        }
        // 이벤트 : 마리엘 - 아이스 골렘의 파편
        if (CheckMWRebirth(MWRebirthKey.eMaryelleIceGolem2))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(121, uStartUnitRoom));
        }
        if (CheckMWRebirth(MWRebirthKey.eViperGhoulGirl))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(19, uStartUnitRoom));
        }
        if (CheckMWRebirth(MWRebirthKey.eViperMedusaGirl))
        {
            CreateNewPlayerMonster(GetNewPlayerMonsterData(15, uStartUnitRoom));
        }
        //시작할 때 몬스터 추가로 더 소환.
        float fStartMonsterCount = GetRebirthStoreFactor(ValueKey.eStartMonster);
        // Extra random starting monsters come from the store factor and use room 0 instead of the
        // battle room. The float comparison runs the loop ceil(factor) times for positive values.
        for (int i = 0; i < fStartMonsterCount; ++i)
        {
            // The sRandomMonster property is read anew on each pass of the loop.
            CreateNewPlayerMonster(GetNewPlayerMonsterData(sRandomMonster, 0));
        }

        //도감 해금 행운 : 마왕 임페리얼, 던전 방어, 생존 훈련
        //자동으로 걸리는 타입으로 가버림. 부활 + 행운 타입은 행운 조항 추가됨.
        AddBook(BookKey.eMWImperial1, 0);
        AddBook(BookKey.eDungeonDefence1, 0);
        AddBook(BookKey.eSurvivalTraining1, 0);

        //자원 준다
        nGold = 100 + (long)(GetRebirthStoreFactor(ValueKey.eStartGold) + GetRebirthStoreFactor(ValueKey.eStartGold2));
        nRebirthPt = 100;

        // 행운
        uSoul = 0;

        // 보물상자 유물 시작시 추가
        List<RelicKey> listRandomRelic2 = listRandomRelic;
        // Grants up to the store factor's count of random relics, stopping early when the
        // candidate list runs out.
        float fStartRelicCount = GetRebirthStoreFactor(ValueKey.eStartRelic);
        for (int i = 0; i < fStartRelicCount; ++i)
        {
            // An empty candidate list ends the loop, which keeps GetRandom from being called on a
            // zero range.
            if (listRandomRelic2.Count == 0)
            {
                break;
            }
            RelicKey eRelic = listRandomRelic2[GetRandom(0, listRandomRelic2.Count)];
            AddRelic(eRelic);
            // The granted relic is dropped from the candidates, so one loop never grants the same
            // relic twice.
            if (listRandomRelic2.Contains(eRelic))
            {
                listRandomRelic2.Remove(eRelic);
            }
        }

        // 행운 - 방 무작위 소환시 주도권 탭 이펙트.
        SetActionTree(false);

        // 행운 - 마왕 시작시 부하 몬스터 카운트 종합.
        SetInt(ValueKey.eBeginMonster, current.dictMonster.Count);

        // 행운 - 마왕 시작시 방 카운트 종합.
        listPlayerAreaData = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        // Counts every area holding a real room, skipping both eNone and enum value 0, into
        // eBeginRoom after the dungeon is complete. This includes shrine, prison, altar and
        // protect rooms.
        for (int i = 0; i < listPlayerAreaData.Count; ++i)
        {
            if (!listPlayerAreaData[i].eRoomID.Equals(RoomKey.eNone) && !listPlayerAreaData[i].eRoomID.Equals((RoomKey)0))
            {
                AddInt(CALMENO.ValueKey.eBeginRoom, 1);
            }
        }

        //저장
        SaveManager.PlayerDataSave();
    }

    /// <summary>
    /// Each read goes through GetMWRebirthData, so it can create a missing record for the current
    /// Mawang.
    /// </summary>
    public static PlayerRebirthData dataRebirth
    {
        get
        {
            return GetMWRebirthData(current.eMawang);
        }
    }

    public static bool isBossKilled
    {
        get
        {
            return current.bBossKill;
        }
    }

    /// <summary>
    /// Base value plus growth per level. For example, value 5, growth 2 and level 3 give 11.
    /// Upgrades scale the result only for the electric leakage room.
    /// </summary>
    public static float GetRoomValue1(RoomKey eID, int nLv, int nUpgrade = 0)
    {
        float fValue;

        fValue = BData.GetRoom(eID).fValue01 + BData.GetRoom(eID).fGrow01 * nLv;

        // For example, 11 with an upgrade power of 0.2 becomes 13.2.
        if (eID == RoomKey.eElectricLeakage && nUpgrade > 0)
        {
            fValue *= 1 + GetRoomUpgradePower(nUpgrade);
        }

        return fValue;
    }
    public static float GetRoomValue2(RoomKey eID, int nLv)
    {
        return BData.GetRoom(eID).fValue02 + BData.GetRoom(eID).fGrow02 * nLv;
    }
    /// <summary>
    /// Order matters: level-scaled base damage times the shared trap rate, then the slow-trap
    /// multiplier, the poison multiplier when positive, and the upgrade multiplier. The flat trap
    /// bonus is added last and is therefore not multiplied.
    /// </summary>
    public static float GetRoomDamage(RoomKey eID, int nLv, int nUpgrade)
    {
        // For example, base 10, growth 2, level 5 and a rate of 1.5 give (10 + 10) * 1.5 = 30,
        // before the later multipliers.
        float fDamage = (BData.GetRoom(eID).fDamage + BData.GetRoom(eID).fDamageGrow * nLv) * fTrapBonusDmgRate;

        if (BData.GetRoom(eID).bSlowTrap)
        {
            fDamage *= fSlowTrapBonusDmg;
        }

        if (BData.GetRoom(eID).bPoisonTrap
            && fPoisonTrapPowerUp > 0)
        {
            fDamage *= 1 + fPoisonTrapPowerUp;
        }

        if (nUpgrade > 0)
        {
            fDamage *= 1 + GetRoomUpgradePower(nUpgrade);
        }

        // The flat bonus is scaled only by the room's own fDamageBonus weight.
        fDamage += fTrapBonusDmg * BData.GetRoom(eID).fDamageBonus;

        return fDamage;
    }
    public static BuffKey[] GetRoomBuffKey(RoomKey eID, int nLv)
    {
        return BData.GetRoom(eID).arrBuffKey;
    }
    /// <summary>
    /// Returns one value per buff key of the room. Values start as base plus growth per level. The
    /// combined power factor is applied only to trap rooms, and only when it exceeds 1.
    /// </summary>
    public static int[] GetRoomBuffValue(RoomKey eID, int nLv, int nUpgrade)
    {
        int[] arrValues = new int[BData.GetRoom(eID).arrBuffKey.Length];
        // The power factor collects the trap buff bonus, the upgrade bonus and the poison bonus,
        // multiplied together.
        float fPower = 1 + fTrapBonusBuffRate;

        //우선 기본으로 값을 가져온다.
        for (int i = 0; i < arrValues.Length; ++i)
        {
            // Assumes arrBuffValue and arrBuffGrow are at least as long as arrBuffKey.
            arrValues[i] = BData.GetRoom(eID).arrBuffValue[i] + BData.GetRoom(eID).arrBuffGrow[i] * nLv;
        }

        // 무조건 업그레이드를 곱해줘야 한다, 0 이면 강화 수치 0 = 1배가 되니..
        fPower *= 1 + GetRoomUpgradePower(nUpgrade);

        //맹독 기능 추가, 이것도 방의 수치에 영향을 줌.
        if (BData.GetRoom(eID).bPoisonTrap
            && fPoisonTrapPowerUp > 0)
        {
            fPower *= 1 + fPoisonTrapPowerUp;
        }

        //The final... 파워업을 곱해준다
        if (BData.GetRoom(eID).bTrap && fPower > 1)
        {
            for (int i = 0; i < arrValues.Length; ++i)
            {
                // Rounded up after scaling. For example, base 11 times power 1.2 is 13.2, which
                // becomes 14. Non-trap rooms keep their unscaled values.
                arrValues[i] = Mathf.CeilToInt(arrValues[i] * fPower);
            }
        }

        return arrValues;
    }
    /// <summary>
    /// Upgrade levels above 10 count as 10. For example, upgrade 15 gives 10 times the per-upgrade
    /// power. Values of 10 or below are used as is.
    /// </summary>
    public static float GetRoomUpgradePower(int nUpgrade)
    {
        return (nUpgrade > 10 ? 10 : nUpgrade) * fRoomPowerUpPerUpgrade;
    }

    /// <summary>
    /// 마왕 부활수준
    /// </summary>
    public static int nRebirthLv
    {
        // Reads the rebirth level of the Mawang currently selected in current.
        get
        {
            return GetMWRebirthData(current.eMawang).nRebirthLv;
        }
    }

    /// <summary>
    /// 유저 회귀수준 경험치
    /// </summary>
    public static long nUserRebirthExp
    {
        // Stored in the shared value table, so reads and writes go through GetLong and SetLong
        // rather than a field.
        get
        {
            return GetLong(ValueKey.eUserRebirthExp);
        }
        set
        {
            SetLong(ValueKey.eUserRebirthExp, value);
        }
    }

    /// <summary>
    /// 유저 회귀수준
    /// </summary>
    public static int nUserRebirthLv
    {
        get
        {
            return GetInt(ValueKey.eUserRebirthLv);
        }
        set
        {
            SetInt(ValueKey.eUserRebirthLv, value);
        }
    }

    /// <summary>
    /// 유저 초월수준 경험치
    /// </summary>
    public static long uUserBeyondExp
    {
        get
        {
            return GetLong(ValueKey.eUserBeyondExp);
        }
        set
        {
            SetLong(ValueKey.eUserBeyondExp, value);
        }
    }

    /// <summary>
    /// 유저 초월수준
    /// </summary>
    public static int nUserBeyondLv
    {
        get
        {
            return GetInt(ValueKey.eUserBeyondLv);
        }
        set
        {
            SetInt(ValueKey.eUserBeyondLv, value);
        }
    }

    /// <summary>
    /// Maps a fixed grid position to its task. The row (nY) decides the category, and only row 8
    /// also looks at the column. Rows outside 0..19 map to no task.
    /// </summary>
    public static TaskKey GetTaskByFixedFate(int nX, int nY)
    {
        switch (nY)
        {
            //로비방 길드 상점.
            case 8:
                // Shops on row 8 repeat every four columns: 0, 4 and 8 are monster, 1, 5 and 9
                // room, 2, 6 and 10 equipment, and 3 and 7 dark dealer. Any other column gives
                // eNone.
                TaskKey e = TaskKey.eNone;
                if (nX == 3 || nX == 7)
                {
                    e = TaskKey.eDarkDealer;
                }
                else if (nX == 2 || nX == 6 || nX == 10)
                {
                    e = TaskKey.eEquipmentDealer;
                }
                else if (nX == 1 || nX == 5 || nX == 9)
                {
                    e = TaskKey.eRoomDealer;
                }
                else if (nX == 0 || nX == 4 || nX == 8)
                {
                    e = TaskKey.eMonsterDealer;
                }
                return e;

            //로비방 이벤트
            case 14:
                return TaskKey.eEvent;

            //전투방 일반 전투
            case 0:
            case 1:
            case 3:
            case 4:
            case 6:
            case 7:
            case 9:
            case 10:
            case 12:
            case 13:
            case 15:
            case 16:
                // Ordinary battle rows are every row 0..17 except 2, 5, 8, 11, 14 and 17.
                return TaskKey.eGeneralBattle;

            // 전투방 보스 전투.
            case 2:
            case 5:
            case 11:
            case 17:
                // Rows 2, 5, 11 and 17 hold special (boss-type) battles.
                return TaskKey.eSpecialBattle;

            //던전
            case 18:
                // Row 18 is the dungeon itself, and row 19 holds the entrance boss battle.
                return TaskKey.eDungeon;

            //입구방 보스전투
            case 19:
                return TaskKey.eBossBattle;

            default:
                return TaskKey.eNone;
        }
    }
}
