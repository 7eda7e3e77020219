/*
 * Static helpers that read and update the shared `current` game state: random offers of boss
 * relics, rooms, monster grades, monsters and level-up choices; a per-buff stat table for the
 * demon lord (MW); quest progress computed from logged counters; the log dictionary and the lists
 * of seen items; mana with clamping; a relic count; and power description text and cost. Random
 * picks either draw uniformly from a list through `GetRandom(0, n)`, whose result is used directly
 * as a list index, or walk a table of integer weights. The quest part sits on top of the log part:
 * `CheckQuest` calls `GetQuestStatus`, which reads values that `SetLog` and `AddLog` stored. The
 * mana setter reports changes to the defence page, and `AddMWStat` makes that page's MW unit
 * recompute its stats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using CALMENO;
using UnityEngine.Purchasing;
using UnityEngine.UI;


public partial class GC : MonoBehaviour {

    // 유니크 이상 등급 확률로 해금된 유물 리턴
    public static List<RelicKey> listRandomBossRelic {
        // The pool starts as the unlocked relics of grade 3. Expansion relics are then dropped
        // when the dungeon has already reached the matching bound, and up to three keys are drawn
        // from what remains.
        get {
            List<RelicData> listBossRelic = new List<RelicData>();
            List<RelicKey> listReturn = new List<RelicKey>();
            listBossRelic.AddRange(BData.GetUnlockRelicByGrade(3));  // 레어 유물 등급 유물 중

            // When the current maximum X has reached or passed `nMaxDungeonX`, all three
            // horizontal expansion relics leave the pool, so none of them can be drawn below.
            if(nMaxDungeonX <= nNowMaxDungeonX) {
                if(listBossRelic.Contains(BData.GetRelic(RelicKey.eDungeonExpand))) {
                    listBossRelic.Remove(BData.GetRelic(RelicKey.eDungeonExpand));
                }
                if(listBossRelic.Contains(BData.GetRelic(RelicKey.eDungeonExpand2))) {
                    listBossRelic.Remove(BData.GetRelic(RelicKey.eDungeonExpand2));
                }
                if(listBossRelic.Contains(BData.GetRelic(RelicKey.eDungeonExpand3))) {
                    listBossRelic.Remove(BData.GetRelic(RelicKey.eDungeonExpand3));
                }
            }
            // The upward expansion is dropped on the same kind of test, against the upper Y bound.
            if(nMaxDungeonY <= nNowMaxDungeonY) {
                if(listBossRelic.Contains(BData.GetRelic(RelicKey.eDungeonExpandTop))) {
                    listBossRelic.Remove(BData.GetRelic(RelicKey.eDungeonExpandTop));
                }
            }
            // The bottom check is the mirror image: the relic is dropped once `nNowMinDungeonY` is
            // at or below `nMinDungeonY`.
            if(nMinDungeonY >= nNowMinDungeonY) {
                if(listBossRelic.Contains(BData.GetRelic(RelicKey.eDungeonExpandBottom))) {
                    listBossRelic.Remove(BData.GetRelic(RelicKey.eDungeonExpandBottom));
                }
            }

            // Slot 0 goes to `eDungeonExpand` only when the player does not own it yet and it
            // survived the filtering above. Taking it also removes `eDungeonExpand2` and
            // `eDungeonExpand3`, so the random slots cannot add the rest of that family. Every
            // other slot draws without replacement, so a pool of two with no expansion eligible
            // yields two keys and the third slot is skipped.
            for(int i = 0; i < 3; i++) {                // 3개 → 선택 선물 1 + 랜덤 선물 2
                if(i == 0 && !CheckRelic(RelicKey.eDungeonExpand) && listBossRelic.Contains(BData.GetRelic(RelicKey.eDungeonExpand))) {
                    listReturn.Add(RelicKey.eDungeonExpand);
                    listBossRelic.Remove(BData.GetRelic(RelicKey.eDungeonExpand));
                    listBossRelic.Remove(BData.GetRelic(RelicKey.eDungeonExpand2));
                    listBossRelic.Remove(BData.GetRelic(RelicKey.eDungeonExpand3));
                }
                else {
                    if(listBossRelic.Count > 0) {
                        RelicData data = listBossRelic[GetRandom(0, listBossRelic.Count)];
                        // Removing the drawn entry keeps the returned keys distinct.
                        listBossRelic.Remove(data);
                        listReturn.Add(data.eKey);
                    }
                }
            }

            // If nothing could be drawn, the whole unlocked repeat-boss list is returned instead,
            // so the count here is not limited to three.
            if(listReturn.Count < 1) {                                                          // 해금된 레어 유물 없으면 반복 보스 유물들을 주고끝
                listReturn.AddRange(BData.GetUnlockRepeatBossRelic());
            }

            return listReturn;
        }
    }

    // 무작위 방 리턴
    public static RoomKey eRandomRoom { get { List<RoomKey> listTmp = listRandomRoom; return listTmp[GetRandom(0, listTmp.Count)]; } }
    /// <summary>
    /// 등급별 무작위 방 5개 리턴
    /// </summary>
    public static List<RoomKey> listRandomRoom {
        // Rooms are bucketed by grade 0 to 2. `listGrade` records which grades have at least one
        // room, and five rooms are drawn from the buckets without repeats.
        get {
            List<List<RoomData>> listLevelRoom = new List<List<RoomData>>();
            // 리스트 초기화 --------------------------------------------------------------------------------------------------------------
            listLevelRoom.Add(new List<RoomData>());
            listLevelRoom.Add(new List<RoomData>());
            listLevelRoom.Add(new List<RoomData>());

            List<RoomData> listTmp = null;
            List<int> listGrade = new List<int>();

            // A grade enters `listGrade` only when its bucket is non-empty, so
            // `GetRandomRoomGrade` is offered only grades that can supply a room.
            listTmp = BData.GetRoomByGrade(0);
            if(listTmp.Count > 0) {
                listLevelRoom[0].AddRange(listTmp);
                listGrade.Add(0);
            }
            listTmp = BData.GetRoomByGrade(1);
            if(listTmp.Count > 0) {
                listLevelRoom[1].AddRange(listTmp);
                listGrade.Add(1);
            }
            listTmp = BData.GetRoomByGrade(2);
            if(listTmp.Count > 0) {
                listLevelRoom[2].AddRange(listTmp);
                listGrade.Add(2);
            }

            // 랜덤 & 결과 리스트 입력 -----------------------------------------------------------------------------------------------------
            byte byGrade = 0;
            RoomData dataTmp = null;
            List<RoomKey> listReturn = new List<RoomKey>();

            // Each pass asks `BData.GetRandomRoomGrade` for a grade from `listGrade` and uses the
            // result as an index into `listLevelRoom`, so it must be 0, 1 or 2. It then picks a
            // room uniformly in that bucket and removes it, so no room is returned twice.
            for(int i = 0; i < 5; i++)
            {
                byGrade = BData.GetRandomRoomGrade(listGrade);
                dataTmp = listLevelRoom[byGrade][GetRandom(0, listLevelRoom[byGrade].Count)];
                listReturn.Add(dataTmp.eRoomKey);

                listLevelRoom[byGrade].Remove(dataTmp);
            

                // When a bucket runs empty, its grade leaves `listGrade` and is not offered again.
                // The `byte` is widened to `int`, so `Remove` matches the stored value.
                if(listLevelRoom[byGrade].Count == 0) {
                    listGrade.Remove(byGrade);
                }
            }

            return listReturn;
        }
    }

    // 몬스터 등급 무작위
    public static byte byRandomGradeForMonster {
        // These are weights for grades 0 to 4, and grades 2 to 4 grow with `nRefDay`. With
        // `nRefDay` 10 they are {5000, 3500, 2550, 1050, 530}, a total of 12630. The rebirth-store
        // item scales only grades 3 and 4 by (1 + factor); with factor 0.2 they become 1260 and
        // 636.
        get {
            int[] arrPer = new int[5] { 5000, 3500, 2500 + nRefDay * 5, 1000 + nRefDay * 5, 500 + nRefDay * 3 };
            if(GC.CheckBuyRebirthStoreItem(CALMENO.ValueKey.eRareMonPro)) {
                arrPer[3] = Mathf.RoundToInt((float)arrPer[3] * (1 + GetRebirthStoreFactor(CALMENO.ValueKey.eRareMonPro)));
                arrPer[4] = Mathf.RoundToInt((float)arrPer[4] * (1 + GetRebirthStoreFactor(CALMENO.ValueKey.eRareMonPro)));
            }

            int nMaxRate = 0;
            for(int i = 0; i < arrPer.Length; i++) {
                nMaxRate += arrPer[i];
            }
            // The scan returns the first i whose range [sum before i, sum before i + weight i)
            // holds `nRand`. With the weights above, `nRand` 9000 misses 0 to 4999 and 5000 to
            // 8499, then lands in 8500 to 11049, which is grade 2. The final `return 0` covers a
            // roll that matches no range.
            int nRand = GetRandom(0, nMaxRate);
            int nTmp = 0;
            for(int i = 0; i < arrPer.Length; i++) {
                if(nTmp <= nRand && nRand < nTmp + arrPer[i]) {
                    return (byte)i;
                }
                nTmp += arrPer[i];
            }
            return 0;
        }
    }
    // 등급에 따른 몬스터 리스트 ( 해당 등급 없으면 하위 등급 반복 )
    public static List<UnitData> listRandomMonster {
        get {
            // The first try asks for monsters of exactly the rolled grade. If there are none, the
            // range widens to 0 through `byGrade + nPlus`, capped at 4. For a grade-3 roll with no
            // grade-3 monsters, it tries 0 to 3, then 0 to 4, and keeps asking for 0 to 4 after
            // that.
            byte byGrade = byRandomGradeForMonster;
            List<UnitData> list = BData.GetMonsterByGrade(byGrade, byGrade);
            int nPlus = 0;
            while(list.Count == 0) {
                int nGradeMax = (byGrade + nPlus) > 4 ? 4 : (byGrade + nPlus);
                list = BData.GetMonsterByGrade(0, (byte)nGradeMax);
                nPlus += 1;
            }
            return list;
        }
    }
    // 랜덤 몬스터 릭턴
    public static short sRandomMonster { get { List<UnitData> tmpList = listRandomMonster; return tmpList[GetRandom(0, tmpList.Count)].sID; } }
    // 몬스터 중 레어 이상 몬스터만 리턴(노말없음)
    public static List<short> listRandomRareMonster {
        get {
            List<short> returnList = new List<short>();
            List<UnitData> list = BData.GetMonsterByGrade(3, 4);            // 3: 유니크, 4: 레전드
            int nMinGrade = 0;
            // Each pass lowers the minimum grade by one (3, 2, 1, 0, then it stays at 0) while the
            // top stays at 4, until at least one ID is collected. Every matching ID is returned in
            // the order `BData` gives; no single pick is made here.
            while(returnList.Count == 0) {
                int nGrade = 3 - nMinGrade < 0 ? 0 : (3 - nMinGrade);     
                    list = BData.GetMonsterByGrade((byte)nGrade, 4);        // 유니크,레전드 없으면 에픽,유니크,레전드
                for(int i = 0; i < list.Count; i++) {
                    returnList.Add(list[i].sID);
                }
                nMinGrade += 1;
            }
            return returnList;
        }
    }
    // 전직 계열 몬스터 등급 무작위 ( byGrade 결과값을 구할 수 없는 경우 if문에 의해, 랜덤으로 레전드만 구하는 경우의 수는 없다. )
    public static byte byRandomPromotion {
        get {
            // The distinct grades below 4 are collected from `GetPlayerMonsterList(true)` and
            // handed to `BData.GetRandomGrade`, so grade 4 is never in its input. Monsters of
            // grades 1, 1, 3 and 4 produce [1, 3].
            List<PlayerMonsterData> listMonster = GetPlayerMonsterList(true);       // 필드 몬스터 리스트
            List<int> listGrade = new List<int>();
            for(int i = 0; i < listMonster.Count; i++) {
                if(!listGrade.Contains(listMonster[i].byGrade) && listMonster[i].byGrade < 4) {
                    listGrade.Add(listMonster[i].byGrade);
                }
            }

            int[] nList = listGrade.ToArray();
            return BData.GetRandomGrade(nList);
        }
    }

    #region [ 마왕 전용 스텟 ] ============================================================================================
    // 마왕 성능 증감
    public static void AddMWStat(BuffKey eID, int nValue)
    {
        // The first use of a buff key creates its entry at 0. After that, `nValue` is added, and a
        // negative value lowers the stat.
        if(!current.dictMWStat.ContainsKey(eID)) {
            current.dictMWStat.Add(eID, 0);
        }
        current.dictMWStat[eID] += nValue;

        // The refresh runs only while the defence page exists. It calls `GetStat` before
        // `RefreshStat` on the MW unit, then redraws the top bar even when there is no MW unit.
        if(pageDefence.obj != null) {
            if(pageDefence.obj.MWUnit != null) {
                pageDefence.obj.MWUnit.GetStat();
                pageDefence.obj.MWUnit.RefreshStat();
            }

            pageDefence.obj.RefreshTopBar();
        }
    }
    // 마왕 성능 확인
    public static int GetMWStat(BuffKey eID)
    {
        // A missing key reads as 0 and is not inserted.
        if(!current.dictMWStat.ContainsKey(eID)) {
            return 0;
        }
        return current.dictMWStat[eID];
    }
    #endregion

    #region [ 레밸업 관련 ] ===============================================================================================
    // 무작위 레벨업 항목
    public static LevelUpKey eRandomLevelUpKey
    {
        get {
            // This is a weighted pick over `current.listLevelUp`, using each entry's `nRate`. A
            // key listed twice contributes its weight twice.
            int nMaxRate = 0;
            for (int i = 0; i < current.listLevelUp.Count; i++) {
                nMaxRate += BData.GetLevelUp(current.listLevelUp[i]).nRate;
            }

            int nRand = GetRandom(0, nMaxRate);
            // The scan works down from the total: entry i owns [remaining - rate_i, remaining).
            // With rates 10, 30 and 60 (total 100), the first entry owns 90 to 99, the second 60
            // to 89 and the third 0 to 59. If nothing matches, `eLVHP1` is returned.
            for(int i = 0; i < current.listLevelUp.Count; i++) {
                if(nRand < nMaxRate && nRand >= nMaxRate - BData.GetLevelUp(current.listLevelUp[i]).nRate) {
                    return current.listLevelUp[i];
                }
                nMaxRate -= BData.GetLevelUp(current.listLevelUp[i]).nRate;
            }
            return LevelUpKey.eLVHP1;
        }
    }
    // 스킬제외 무작위 레벨업 항목
    public static LevelUpKey eRandomLevelUpKeyNoSkill
    {
        get {
            int nMaxRate = 0;
            List<LevelUpKey> listLvUp = new List<LevelUpKey>();
            // Working on a copy leaves `current.listLevelUp` untouched. `List.Remove` drops one
            // occurrence of each of the four skill keys, and the weighted scan below then works
            // the same way as in `eRandomLevelUpKey`.
            listLvUp.AddRange(current.listLevelUp);
            listLvUp.Remove(LevelUpKey.eLVSKILL1);
            listLvUp.Remove(LevelUpKey.eLVSKILL2);
            listLvUp.Remove(LevelUpKey.eLVSKILL3);
            listLvUp.Remove(LevelUpKey.eLVSKILL4);

            for(int i = 0; i < listLvUp.Count; i++) {
                nMaxRate += BData.GetLevelUp(listLvUp[i]).nRate;
            }

            int nRand = GetRandom(0, nMaxRate);
            for(int i = 0; i < listLvUp.Count; i++) {
                if(nRand < nMaxRate && nRand >= nMaxRate - BData.GetLevelUp(listLvUp[i]).nRate) {
                    return listLvUp[i];
                }
                nMaxRate -= BData.GetLevelUp(listLvUp[i]).nRate;
            }
            return LevelUpKey.eLVHP1;
        }
    }
    #endregion

    #region Quest
    public static float CheckQuest(QuestData dataQuest, int nStep = -1)
    {
        float fReturn = 0;

        // An `nStep` of -1 means the player's completed step for this quest type is used. A step
        // past the end of `listMax` falls back to the last target.
        nStep = nStep == -1 ? GetPlayerQuestCompleteStep(dataQuest.eType) : nStep;
        int nMax = nStep >= dataQuest.listMax.Count ? dataQuest.listMax[dataQuest.listMax.Count - 1] : dataQuest.listMax[nStep];
        int nValue = GetQuestStatus(dataQuest);
        // Progress is value divided by target, clamped to at most 1, and 0 when the value is not
        // positive. With `listMax` {10, 50, 100} and step 5, the target is 100: a value of 30
        // gives 0.3 and a value of 150 gives 1.
        fReturn = nValue > 0 ? (float)nValue / (float)nMax : 0;

        return fReturn > 1 ? 1 : fReturn;
    }

    public static int GetQuestStatus(QuestData dataQuest)
    {
        int nReturn = 0;
        // Each quest type maps to one logged value or to a derived one. A type not listed falls
        // through with 0.
        switch(dataQuest.eType) {
            case QuestType.eSurvivalDays:                                                                                    // 생존 일수 (총)
                // This takes the best value among the log keys `eDaysMaxDiff0` to
                // `eDaysMaxDiff30`, found by name. All 31 names must exist in `LogKey`, or
                // `Enum.Parse` throws `ArgumentException`.
                for(int i = 0; i <= 30; i++) {            // eDaysMaxDiff0 ~ eDaysMaxDiff30
                    LogKey eLog = (LogKey)System.Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if(nReturn < GetLog(eLog)) {
                        nReturn = GetLog(eLog);
                    }
                }
                break;
            case QuestType.eSurvivalDaysDiff1:                                                                            // 생존 일수 (난이도별) (권장레벨 1 이상부터)
            case QuestType.eSurvivalDaysDiff2:
            case QuestType.eSurvivalDaysDiff3:
            case QuestType.eSurvivalDaysDiff4:
            case QuestType.eSurvivalDaysDiff5:
            case QuestType.eSurvivalDaysDiff6:
            case QuestType.eSurvivalDaysDiff7:
            case QuestType.eSurvivalDaysDiff8:
            case QuestType.eSurvivalDaysDiff9:
            case QuestType.eSurvivalDaysDiff10:
            case QuestType.eSurvivalDaysDiff11:
            case QuestType.eSurvivalDaysDiff12:
            case QuestType.eSurvivalDaysDiff13:
            case QuestType.eSurvivalDaysDiff14:
            case QuestType.eSurvivalDaysDiff15:
            case QuestType.eSurvivalDaysDiff16:
            case QuestType.eSurvivalDaysDiff17:
            case QuestType.eSurvivalDaysDiff18:
            case QuestType.eSurvivalDaysDiff19:
            case QuestType.eSurvivalDaysDiff20:
                // The difficulty number is parsed from the quest type's name. For
                // `eSurvivalDaysDiff7` the scan covers keys 7 to 30, so days survived at any
                // harder difficulty also count.
                for(int i = int.Parse(dataQuest.eType.ToString().Substring("eSurvivalDaysDiff".Length)); i <= 30; i++) {
                    LogKey eLog = (LogKey)System.Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + i);
                    if(nReturn < GetLog(eLog)) {
                        nReturn = GetLog(eLog);
                    }
                }
                break;
            case QuestType.eLilithRebirthLv:                                                                            // 리빌리스 : 리리스
                // The rebirth quests report `nRebirthLv + 1`, so a stored level 0 counts as 1.
                // `eMWLv` below adds 1 in the same way.
                nReturn = GetMWRebirthData(MawangKey.eMWTest).nRebirthLv + 1;
                break;
            case QuestType.eElizabethRebirthLv:                                                                         // 리빌리스 : 엘리자베스
                nReturn = GetMWRebirthData(MawangKey.eMWTest2).nRebirthLv + 1;
                break;
            case QuestType.eRebeccaRebirthLv:                                                                           // 리빌리스 : 레베카
                nReturn = GetMWRebirthData(MawangKey.eMWTest3).nRebirthLv + 1;
                break;
            case QuestType.eEmmaRebirthLv:                                                                              // 리빌리스 : 엠마
                nReturn = GetMWRebirthData(MawangKey.eMWTest4).nRebirthLv + 1;
                break;
            case QuestType.eTaniaRebirthLv:                                                                             // 리빌리스 : 타니아
                nReturn = GetMWRebirthData(MawangKey.eMWTest5).nRebirthLv + 1;
                break;
            case QuestType.eFloriaRebirthLv:                                                                                 // 리빌리스 : 플로리아
                nReturn = GetMWRebirthData(MawangKey.eMWTest6).nRebirthLv + 1;
                break;
            case QuestType.eMaryElleRebirthLv:                                                                          // 리빌리스 : 마리엘
                nReturn = GetMWRebirthData(MawangKey.eMWTest7).nRebirthLv + 1;
                break;
            case QuestType.eNoCultureSurvival:                                                                          // 특수행동 없음 모드 : 식재료 수급
                nReturn = GetLog(LogKey.eNoCultureDays);
                break;
            case QuestType.eNoDearlerSurvival:                                                                          // 특수행동 없음 모드 : 특별 방문자
                nReturn = GetLog(LogKey.eNoDealerDays);
                break;
            case QuestType.eNoSpecialModiRoomSurvival:                                                                  // 특수행동 없음 모드 : 공방 스킬
                nReturn = GetLog(LogKey.eNoSpecialModiRoomDays);
                break;
            case QuestType.eNoMWUpgradeSurvival:                                                                        // 특수행동 없음 모드 : 마력의 결정
                nReturn = GetLog(LogKey.eNoMWComposeDays);
                break;
            case QuestType.eNoBuildFunctionSurvival:                                                                    // 특수행동 없음 모드 : 유물 스킬
                nReturn = GetLog(LogKey.eNoBuildFunctionDays);
                break;
            case QuestType.eSpecialModiMonsterOneGame:                                                                  // 기타 : 몬스터 스킬 최대 동시 사용 횟수
                nReturn = GetLog(LogKey.eSpecialModiMonOneGame);
                break;
            case QuestType.eSpecialModiRoomOneGame:                                                                     // 기타 : 공방 스킬 최대 동시 사용 횟수
                nReturn = GetLog(LogKey.eSpecialModiRoomOneGame);
                break;
            case QuestType.eMWLv:                                                                                       // 기타 : 마왕 최대 레벨
                nReturn = GetLog(LogKey.eMWLvMax) + 1;
                break;
            case QuestType.eMonsterBatch:                                                                               // 기타 : 배치한 몬스터 횟수
                nReturn = GetLog(LogKey.eBatchMonsterCnt);
                break;
            case QuestType.eBuildTrap:                                                                                  // 기타 : 설치한 함정 횟수
                nReturn = GetLog(LogKey.eBuildTrapCnt);
                break;
            case QuestType.eOneMonsterAccRage:                                                                          // 기타 : 몬스터 광폭화 사용 최대 횟수
                nReturn = GetLog(LogKey.eMonsterRage);
                break;
            case QuestType.eSurvivalNoRest:                                                                             // 극한 생존 : 쉬어가기 없이
                nReturn = GetLog(LogKey.eNoRestDays);
                break;
            case QuestType.eSurvivalNoTrap:                                                                             // 극한 생존 : 함정 없이
                nReturn = GetLog(LogKey.eNoTrapDays);
                break;
            case QuestType.eSurvivalLeastGradeMonster2:                                                                 // 극한 생존 : 3등급 이상만
                nReturn = GetLog(LogKey.eBatchMonster1);
                break;
            case QuestType.eSurvivalLeastGradeMonster3:                                                                 // 극한 생존 : 4등급 이상만
                nReturn = GetLog(LogKey.eBatchMonster2);
                break;
            case QuestType.eSurvivalLeastGradeMonster4:                                                                 // 극한 생존 : 5등급만
                nReturn = GetLog(LogKey.eBatchMonster3);
                break;
            case QuestType.eSurvivalLeastGradeMonster5:                                                                 // 극한 생존 : 최약
                nReturn = GetLog(LogKey.eBatchMonster4);
                break;
            case QuestType.eSurvivalNoEvent:                                                                            // 극한 생존 : 전투 이벤트 없이
                nReturn = GetLog(LogKey.eNoEventDays);
                break;
            case QuestType.eHighestDamage:                                                                              // 종합 : 최대 한방 공격력
                nReturn = GetLog(LogKey.eOneAtkDamage);
                break;
            case QuestType.eSurvivalNoSpecial:                                                                          // 극한 생존 : 스페셜 레이드 없이
                nReturn = GetLog(LogKey.eNoSpecialBattleDays);
                break;
            case QuestType.eSurvivalNoMonster:                                                                          // 극한 생존 : 최고 : 몬스터 없이
                nReturn = GetLog(LogKey.eNoMonsterAddBatchDays);
                break;
            case QuestType.eMaxGold:                                                                                    // 종합 : 최대 보유 골드
                nReturn = GetLog(LogKey.eMaxGold);
                break;
            case QuestType.ePerfectGame:                                                                                // 종합 : 퍼펙트 게임
                nReturn = GetLog(LogKey.eNoMWRoomEnter);
                break;
            case QuestType.eMaxDebuffCount:                                                                             // 종합 : 최대 디버프 발생
                nReturn = GetLog(LogKey.eMaxHeroDebuff);
                break;
        }
        // Negative logged values are reported as 0.
        nReturn = nReturn < 0 ? 0 : nReturn;
        return nReturn;
    }
    #endregion

    #region QuestLog
    /// <summary>
    /// `SetLog` overwrites an existing counter, or inserts it.
    /// </summary>
    public static void SetLog(LogKey eKey, int nVal)
    {
        if(current.dictLog.ContainsKey(eKey)) {
            current.dictLog[eKey] = nVal;
        }
        else {
            current.dictLog.Add(eKey, nVal);
        }
    }

    public static void AddLog(LogKey eKey, int nValue = 1)
    {
        // Skipping zero means a no-op call never creates a key. A missing key starts from 0
        // through `GetLog`, and a negative `nValue` subtracts.
        if(nValue == 0) {
            return;
        }
        SetLog(eKey, GetLog(eKey) + nValue);
    }

    public static void AddItemLog(ItemType eType, object obj)
    {
        // Distinct keys are recorded per item type. `obj` is unboxed by cast, so it must be boxed
        // as the exact type of its case (`RoomKey`, `RelicKey`, `short`, `EventKey` or
        // `SkillKey`); a boxed `int` for a `short` case throws `InvalidCastException`.
        switch(eType) {
            case CALMENO.ItemType.eRoom:
                RoomKey eRoom = (RoomKey)obj;
                // The room, relic, unit, equipment, hero and prisoner lists are created on first
                // use. The event and skill branches use their lists as they are.
                if(current.listLogRoom == null) {
                    current.listLogRoom = new List<RoomKey>();
                }
                if(!current.listLogRoom.Contains(eRoom)) {
                    current.listLogRoom.Add(eRoom);
                }
                break;
            case CALMENO.ItemType.eRelic:
                RelicKey eRelic = (RelicKey)obj;
                if(current.listLogRelic == null) {
                    current.listLogRelic = new List<RelicKey>();
                }
                if(!current.listLogRelic.Contains(eRelic)) {
                    current.listLogRelic.Add(eRelic);
                }
                break;
            case CALMENO.ItemType.eUnit:
                short sUnit = (short)obj;
                if(current.listLogUnit == null) {
                    current.listLogUnit = new List<short>();
                }
                if(!current.listLogUnit.Contains(sUnit)) {
                    current.listLogUnit.Add(sUnit);
                }
                break;
            case CALMENO.ItemType.eEquipment:
                short sEquip = (short)obj;
                if(current.listLogEquipment == null) {
                    current.listLogEquipment = new List<short>();
                }
                if(!current.listLogEquipment.Contains(sEquip)) {
                    current.listLogEquipment.Add(sEquip);
                }
                break;
            case CALMENO.ItemType.eHero:
                short sHero = (short)obj;
                if(current.listLogHero == null) {
                    current.listLogHero = new List<short>();
                }
                if(!current.listLogHero.Contains(sHero)) {
                    current.listLogHero.Add(sHero);
                }
                break;
            case CALMENO.ItemType.ePrisoner:
                short sPri = (short)obj;
                if(current.listLogPrisoner == null) {
                    current.listLogPrisoner = new List<short>();
                }
                if(!current.listLogPrisoner.Contains(sPri)) {
                    current.listLogPrisoner.Add(sPri);
                }
                break;
            case CALMENO.ItemType.eEvent:
                EventKey eEvent = (EventKey)obj;
                if(!current.listLogEvent.Contains(eEvent)) {
                    current.listLogEvent.Add(eEvent);
                }
                break;
            case CALMENO.ItemType.eSkill:
                SkillKey eSkill = (SkillKey)obj;
                if(!current.listLogSkill.Contains(eSkill)) {
                    current.listLogSkill.Add(eSkill);
                }
                break;
        }
    }

    public static int GetLog(LogKey eKey)
    {
        // An absent key reads as 0 and is not inserted.
        return current.dictLog.ContainsKey(eKey) ? current.dictLog[eKey] : 0;
    }
    #endregion QuestLog

    #region [ 마나 관련 ] =================================================================================================
    // 최대 마나 ( 변경 시 현재 마나 재조정 )
    public static int nMaxMana { get { return Mathf.RoundToInt(current.fMaxMana); } set { current.fMaxMana = value; fMana = fMana; } }
    // 마나 ( 0 ~ 최대 마나 )
    public static float fMana
    {
        get {
            return current.fMana;
        }
        set {
            // The clamp ceiling is `nMaxMana`, which rounds `fMaxMana`, so 80.6 allows 81. The
            // `nMaxMana` setter reassigns `fMana` to itself to re-run this clamp: lowering the max
            // to 80 while holding 95 leaves 80.
            current.fMana = Mathf.Clamp(value, 0, nMaxMana);
            if(pageDefence.obj != null) {
                // The page is only flagged here, so the mana display is updated wherever
                // `bManaChanged` is read.
                pageDefence.obj.bManaChanged = true;
            }
        }
    }
    #endregion [ 마나 관련 ]

    #region [ 유물 관련 ] =================================================================================================
    // 유물 갯수
    public static int nRelicCount
    {
        get {
            // Only keys in `dictRelic` that pass `CheckRelic` are counted, and `eDragonHunterMark`
            // is never counted.
            List<RelicKey> listRelic = new List<RelicKey>(current.dictRelic.Keys);
            if(listRelic.Contains(RelicKey.eDragonHunterMark)) {
                listRelic.Remove(RelicKey.eDragonHunterMark);
            }

            int nCnt = 0;
            for(int i = 0; i < listRelic.Count; i++) {
                if(CheckRelic(listRelic[i])) {
                    nCnt += 1;
                }
            }
            return nCnt;
        }
    }
    #endregion [ 유물 관련 ]

    #region [ 몬스터 스킬 ] ===============================================================================================
    public static string GetBuffDesc(BuffKey eID)
    {
        BuffData data = BData.GetBuff(eID);
        string strReturn = data.strDesc;

        List<BuffData> listTmp = new List<BuffData>(BData.dictBuff.Values);
        for (int i = 0; i < listTmp.Count; i++) {
            // Every buff's `strReplace` token is swapped for its localized name inside an orange
            // Unity rich-text color tag, and all buffs are scanned on every call.
            strReturn = strReturn.Replace(listTmp[i].strReplace, "<color='orange'>" + BData.GetStrings(listTmp[i].strName) + "</color>");
        }
        return strReturn;
    }
    // 몬스터 소유 파워 설명, fAtk 기준 피해량 = 설명의 Dmg값 (프리뷰되는 설명에서 활용)
    // bContainName 일부 설명은 스킬명이 추가되지 않게 한다. 일일이 수정 관리 할 수 없기 때문 
    public static string GetPowerDesc(PowerKey eID, float fAtk = 10, bool bContainName = true)
    {
        PowerData data = BData.GetPower(eID);
        string strReturn = string.Empty;
        // `fAtk` defaults to 10, so preview text shows damage for that attack value.
        float fDmg = GetPowerDmg(eID, fAtk);

        if(bContainName) {
            // The optional prefix adds the UI0124 label and the power name in orange before the
            // description.
            strReturn += "<color='orange'>" + BData.GetStrings("UI0124") + " : " + data.strName + "</color> ~ ";
        }
        strReturn += data.strDesc;

        List<BuffData> listTmp = new List<BuffData>(BData.dictBuff.Values);
        for(int i = 0; i < listTmp.Count; i++) {
            strReturn = strReturn.Replace(listTmp[i].strReplace, "<color='orange'>" + BData.GetStrings(listTmp[i].strName) + "</color>");
        }

        // N0 prints a rounded number with group separators, and P0 prints a percent, so 0.25 shows
        // as 25 percent. `[VATK]` shows `fValueAtk` × `fAtk` and then the ratio in N1 with the
        // UI0094 label, so a ratio of 1.5 at attack 10 reads 15 followed by (=1.5…). `[V2LV]` and
        // `[V3LV]` put the raw value into the `[V1]` slot of the UI0266 string.
        strReturn = strReturn.Replace("[V1]", data.fValue01.ToString("N0"))
                                .Replace("[V1P]", data.fValue01.ToString("P0"))
                                .Replace("[DMG]", fDmg.ToString("N0"))
                                .Replace("[VATK]", (data.fValueAtk * fAtk).ToString("N0") + "(="+ data.fValueAtk.ToString("N1") + BData.GetStrings("UI0094") +")") // AP
                                .Replace("[V2]", data.fValue02.ToString("N0"))
                                .Replace("[V2LV]", BData.GetStrings("UI0266").Replace("[V1]", data.fValue02.ToString()))
                                .Replace("[V2P]", data.fValue02.ToString("P0"))
                                .Replace("[V3]", data.fValue03.ToString("N0"))
                                .Replace("[V3P]", data.fValue03.ToString("P0"))
                                .Replace("[V3LV]", BData.GetStrings("UI0266").Replace("[V1]", data.fValue03.ToString()));
        // The buff-value tokens are `[BV]` for index 0, then `[BV2]`, `[BV3]` and so on. The loop
        // runs to `arrBuffKey.Length`, so `arrBuffValue` must be at least that long.
        for(int i = 0; i < data.arrBuffKey.Length; i++) {
            strReturn = strReturn.Replace("[BV" + (i == 0 ? string.Empty : (i + 1).ToString()) + "]", data.arrBuffValue[i].ToString("N0"));
        }
        return strReturn;
    }

    public static int GetPowerCost(PowerKey eID)
    {
        PowerData data = BData.GetPower(eID);
        // Each power in the switch below is lowered by its paired relic's first value, but only
        // while that relic is owned.
        int nCost = data.nCost;

        // 강화 필요 스킬 에서 연동 절감 스킬이 변경됐을 경우 강화 필요 스킬 검색 후 switch문에서 스킬 ID 바꿔주시면 됩니다.
        switch (eID)
        {
            case PowerKey.eCharm:           // 강화 필요 스킬 : 매혹
                if (CheckRelic(RelicKey.eAdorCostReduce))
                    nCost -= GetRelicValue01ToInt(RelicKey.eAdorCostReduce);
                break;

            case PowerKey.eLove:            // 강화 필요 스킬 : 치유
                if (CheckRelic(RelicKey.eDarkHealCostReduce))
                    nCost -= GetRelicValue01ToInt(RelicKey.eDarkHealCostReduce);
                break;

            case PowerKey.eBatswarm:        // 강화 필요 스킬 : 흡혈박쥐
                if (CheckRelic(RelicKey.eBatSwarmCostReduce))
                    nCost -= GetRelicValue01ToInt(RelicKey.eBatSwarmCostReduce);
                break;


            case PowerKey.eBloodlord:       // 바인드보스
                if (CheckRelic(RelicKey.eBloodLordCostReduce))
                    nCost -= GetRelicValue01ToInt(RelicKey.eBloodLordCostReduce);
                break;


            case PowerKey.eInfect:          // 감염혈액
                if (CheckRelic(RelicKey.eInfectedBlood))
                    nCost -= GetRelicValue01ToInt(RelicKey.eInfectedBlood);
                break;

            case PowerKey.eSnakeTrap:       // 뱀팔찌
                if (CheckRelic(RelicKey.eSnakeBracelet))
                    nCost -= GetRelicValue01ToInt(RelicKey.eSnakeBracelet);
                break;

            case PowerKey.eGaze:            // 강화 필요 스킬 : 응시
                if (CheckRelic(RelicKey.eObsidianFang))
                    nCost -= GetRelicValue01ToInt(RelicKey.eObsidianFang);
                break;
        }

        // The global increase comes first. The reduction is then applied only when the cost is
        // above 1: base 5 with a relic worth 2 gives 3, an increase of 1 makes 4, and a reduction
        // of 1 gives 3, while a cost of 1 gets no reduction.
        nCost += nPowerCostInc;

        if(nCost > 1) { // 라울 강화, 라봄
            nCost -= nPowerCostRed;
        }

        return nCost;
    }

    public static float GetPowerDmg(PowerKey eID, float fAtk)
    {
        // Damage is the flat `fDmg` plus the power's `fAtk` ratio times the given attack. `fDmg`
        // 20 with ratio 0.5 at attack 10 gives 25.
        return BData.GetPower(eID).fDmg + BData.GetPower(eID).fAtk * fAtk;
    }
    #endregion [ 몬스터 스킬 ] 
}
