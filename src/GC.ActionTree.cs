/*
 * Builds each day's grid of action cards and keeps the global values around it: day, gold, soul,
 * quest steps and the maseog currency. SetActionTree seeds the random generator, lays a row
 * pattern that widens from the centre column, fixes the first, second-to-last and last rows, draws
 * weighted cards for the empty cells, forces three dealer types in, shuffles them and places them.
 * It may then roll the day's world, refresh bonuses, heal and save. The nDay setter is where a day
 * change spreads out: it re-seeds Unity's random state, updates day records and survival quests,
 * pays book gold and lists finished tortures. Maseog is derived rather than stored here: what was
 * earned from rebirth level, quests, shop, challenges and attendance, minus what maseog packs have
 * cost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using CALMENO;
using System.Linq;

//전역(Global) 상태 변수 담당
public partial class GC : MonoBehaviour
{
    //행동력(하단 카드 사용) 트리 구성
    public static void SetActionTree(bool bSave = true)
    {
        //할일 트리 구성
        // - 이동 노드, 미션 노드 시작 방식을 임의로
        // - 하지만 매일 동일한 트리 구성이어야 함
        SetRandomSeed(RandomKey.eSetActionCard);
        
        //기존 데이터 삭제
        current.eTaskTree = new TaskKey[11,20];
        // The visited-point path is emptied here; near the end of this method it gets a single
        // start point again.
        current.listTaskTreePoint.Clear();

        eDungeonUIType = UIActionType.eActionCardTree;

        //할일 설정 및 위치 결정
        //기본 시작 & 종료
        int nSpace = 3;
        int nTypeX = current.eTaskTree.GetLength(0);
        int nTypeY = current.eTaskTree.GetLength(1);
        // With 11 columns the centre is floor(10 * 0.5) = 5, and each row grows the same distance
        // left and right of it.
        int nStartX = Mathf.FloorToInt((nTypeX - 1) * 0.5f);
        int nStartY = 0;

        //기타 체크
        bool bNoSpecial = isPlayingChallenge(ChallengeBattleKey.ePrimitiveBattle);
        bool bFixedFate = isPlayingChallenge(ChallengeBattleKey.eFixedFate);
        int nRefDayTemp = nRefDay;
        int nHeroUpDay = nHeroUpgradeCardDays; //히어로 업 카드 뜰 일차
        DifficultType eDiffType = BData.GetDifficultData(nDifficult).eType;
        // Hero upgrade rows can appear only on these three difficulty types, and outside them
        // eHeroUpgrade is also taken out of the card pool below.
        bool specialDiffType = eDiffType == DifficultType.eOrdeal || eDiffType == DifficultType.eLegend || eDiffType == DifficultType.eMyth;

        for (int i = 0; i < nTypeY; i++)
        {
            //노드 위치 변경점 계산(격수)
            int nMaxNum = nSpace + (2 * i);
            // This is the half-width of row i: (3 + 2i) halved and floored, or 11 once 3 + 2i
            // exceeds the column count. Traced: rows 0 to 4 give 1 to 5, that is 3, 5, 7, 9 and 11
            // cells. From row 5 on, j runs to 11 but offsets past 5 are skipped, so each later row
            // spans all 11 columns.
            nMaxNum = nMaxNum > current.eTaskTree.GetLength(0) ? current.eTaskTree.GetLength(0) : Mathf.FloorToInt(nMaxNum * 0.5f);

            //노드 변경
            TaskKey eTask = TaskKey.eNone;
            // Row i stands for day nRefDay + i + 1, which is what the hero upgrade day is compared
            // against.
            nRefDayTemp = nRefDay + i + 1;

            // Row 0 is a general battle, the row before last is the dungeon and the last row is
            // the boss. Other rows stay eNone and take drawn cards later.
            if (i == 0) 
            {
                eTask = TaskKey.eGeneralBattle;
            }
            else if (i == nTypeY - 2) 
            {
                eTask = TaskKey.eDungeon;
            }
            else if (i == nTypeY - 1) 
            {
                eTask = TaskKey.eBossBattle;
            }

            // The row whose day equals nHeroUpgradeCardDays becomes hero upgrade, even over the
            // fixed rows, except under the primitive challenge or outside the three special
            // difficulties.
            if (!bNoSpecial && specialDiffType && nHeroUpDay == nRefDayTemp)
            {
                eTask = TaskKey.eHeroUpgrade;
            }

            // For j = 0 both writes hit the centre cell, so nStartY grows by 1 there and by 2 for
            // each j > 0. It ends as the count of cells to fill. Example with no hero row: rows 1
            // to 17 give 5 + 7 + 9 + 14 × 11 = 175.
            for (int j = 0; j <= nMaxNum; j++)
            {
                //가운데 양끝 처리
                //가운데 노드 생성
                if (nStartX - j < 0) { continue; }

                //종전 고정운명
                if (bFixedFate)
                {
                    // Under the fixed-fate challenge each cell takes its task from
                    // GetTaskByFixedFate by coordinate. nStartY is still counted from the row
                    // task, so the draw below makes as many cards as the row would have needed.
                    current.eTaskTree[nStartX - j, i] = GetTaskByFixedFate(nStartX - j, i);
                    current.eTaskTree[nStartX + j, i] = GetTaskByFixedFate(nStartX + j, i);
                }
                else 
                {
                    //가운데 양끝 처리
                    current.eTaskTree[nStartX - j, i] = eTask;
                    current.eTaskTree[nStartX + j, i] = eTask;
                }

                //비우기...
                if (eTask.Equals(TaskKey.eNone)) { nStartY += j > 0 ? 2 : 1; }
            }
        }

        //일단 비우기
        List<ActionData> listAction = new List<ActionData>(BData.dictAction.Values);
        // This is the weight total of all action cards. Each key in listTemp below is removed from
        // the pool and has its weight subtracted, so the rolls cover only the remaining cards.
        int nActionRate = BData.nActionTotalRate;

        //임시 리스트
        List<TaskKey> listTemp = new List<TaskKey>();

        //기본 할일중 제외해야할 새로운 것
        //1. 인상학자 어빌리티 조건
        if (!CheckBuyRebirthStoreItem(ValueKey.eAddFortuneteller)) { listTemp.Add(TaskKey.eAstrologer); }

        //추락 어빌리티
        //2. 히어로 부활술
        if (!specialDiffType) { listTemp.Add(TaskKey.eHeroUpgrade); }
        // The dark dealer leaves the pool unless bHaveAlter or bHavePrison is set or the
        // difficulty is 11 or higher. The dealer is always removed, and under the primitive
        // challenge every card except general, special and boss battle and dungeon is removed.
        if (!bHaveAlter && !bHavePrison && nDifficult < 11) { listTemp.Add(TaskKey.eDarkDealer);  }

        //기본 삭제
        listTemp.Add(TaskKey.eDealer);

        //특수 배틀 체크
        if (bNoSpecial) { for(int i=0; i<listAction.Count; i++) { if(listAction[i].eKey == TaskKey.eGeneralBattle || listAction[i].eKey == TaskKey.eSpecialBattle || listAction[i].eKey == TaskKey.eBossBattle || listAction[i].eKey == TaskKey.eDungeon) { continue; } else { listTemp.Add(listAction[i].eKey); } } }

        //일단 필요없는 행동력 카드 삭제
        for (int i = 0; i < listTemp.Count; i++) { listAction.Remove(BData.GetAction(listTemp[i])); nActionRate -= BData.GetAction(listTemp[i]).nRate; }

        //몬스터상인 / 방 상인 / 장비상인 필수 체크
        bool bNeedEquipmentDealer = false;
        bool bNeedMonsterDealer = false;
        bool bNeedRoomDealer = false;

        //나머지는 랜덤
        List<TaskKey> listTask = new List<TaskKey>();
        // There is one weighted draw per empty cell. The roll is matched against consecutive
        // ranges [nFrom, nFrom + nRate) in list order. Example: with rates 50, 30 and 20, a roll
        // of 65 picks the second card, since 50 ≤ 65 < 80.
        for (int i = 0; i < nStartY; i++)
        {
            //체크용
            int nFrom = 0;
            int nRandom = GetRandom(0, nActionRate);

            for (int l = 0; l < listAction.Count; l++)
            {
                //보스 카드는 별도 제작
                if (listAction[l].eKey == TaskKey.eBossBattle) { continue; }

                //하위 카드는 별도 제작
                if (listAction[l].eType == TaskType.eSub) { continue; }

                // Boss and sub-type cards were skipped before this point, so they are never drawn
                // here and add no width to the ranges.
                int nTo = nFrom + listAction[l].nRate;
                if (nFrom <= nRandom && nRandom < nTo)
                {
                    listTask.Add(listAction[l].eKey);
            
                    //필수 상점 체크
                         if (listAction[l].eKey == TaskKey.eMonsterDealer)	{ bNeedMonsterDealer	= true; }
                    else if (listAction[l].eKey == TaskKey.eRoomDealer)		{ bNeedRoomDealer		= true; }
                    else if (listAction[l].eKey == TaskKey.eEquipmentDealer){ bNeedEquipmentDealer	= true; }
                
                    break;
                }

                nFrom += listAction[l].nRate;
            }
        }

        //이하 리스트 강제 변경
        while (!bNeedMonsterDealer && !bNoSpecial) 
        {
            // Each of these loops keeps rolling positions until it lands on a general battle and
            // turns it into its dealer. So unless the draw already produced that dealer, it
            // replaces a general battle. Under the primitive challenge none is forced.
            int nChangePoint = GetRandom(0, listTask.Count);
            if (listTask[nChangePoint] == TaskKey.eGeneralBattle)
            {
                listTask[nChangePoint] = TaskKey.eMonsterDealer;
                bNeedMonsterDealer = true;
            }
        }
        while (!bNeedEquipmentDealer && !bNoSpecial)
        {
            int nChangePoint = GetRandom(0, listTask.Count);
            if (listTask[nChangePoint] == TaskKey.eGeneralBattle)
            {
                listTask[nChangePoint] = TaskKey.eEquipmentDealer;
                bNeedEquipmentDealer = true;
            }
        }
        while (!bNeedRoomDealer && !bNoSpecial)
        {
            int nChangePoint = GetRandom(0, listTask.Count);
            if (listTask[nChangePoint] == TaskKey.eGeneralBattle)
            {
                listTask[nChangePoint] = TaskKey.eRoomDealer;
                bNeedRoomDealer = true;
            }
        }

        //행동력 카드 태스크 트리에 셔플해서 넣기
        for (int i = 0; i < listTask.Count; i++)
        {
            // Each position is swapped with a random one. All rolls here share the seed set at the
            // start, so adding, removing or reordering any GetRandom call before this point
            // changes the whole day's tree.
            int nChangePoint = GetRandom(0, listTask.Count);

            //개당 교체하는 코드
            TaskKey eTemp   = listTask[i];
            listTask[i]     = listTask[nChangePoint];
            listTask[nChangePoint] = eTemp;
        }
        
        int nNumber = 0;
        // Shuffled cards go into every cell still equal to eNone, in order with y as the outer
        // loop and x as the inner loop.
        for (int y = 0; y < nTypeY; y++)
        {
            for (int x = 0; x < nTypeX; x++)
            {
                //비어있는 곳에 행동력 카드 배치
                if (!current.eTaskTree[x, y].Equals(TaskKey.eNone)) { continue; }
                
                current.eTaskTree[x, y] = listTask[nNumber];
                nNumber++;
            }
        }

        //오늘의 시작 포인트 = 좌표 + 현재 행동력 카드 리스트
        SetTaskTreePoint(nStartX, -1);
        // The path now holds only the start point (nStartX, -1), one row before row 0, which
        // nNowTaskTreeX and nNowTaskTreeY return until more points are added.
        current.arrLastActionPoint = null;

        //하루 1회 강제 셋팅 조건을 타이틀에서 마지막 방문점으로 변경
        int nGoTitleUnlockDiff = 0;

        //월드 변경 보석 조건 1회 돌릴 때마다 20일 이후부터 1회 플러스
        if (nDifficult > nGoTitleUnlockDiff && nRefDay >= 20)
        {
            // A world is rolled only above difficulty 0 from day 20 on; otherwise the world
            // becomes eNone. The visit count of the current world is raised before it is replaced,
            // on its own eWorld seed.
            SetRandomSeed(RandomKey.eWorld);
            if (current.dictLogWorld.ContainsKey(current.eNowWorld)) { current.dictLogWorld[current.eNowWorld]++; }
            else { current.dictLogWorld.Add(current.eNowWorld, 1); }

            WorldKey eNowWorldKey = WorldKey.eNormal;
            
            // The first roll covers worlds that are in listUnlockWorld and have bLock false. If no
            // range matches, eNormal stays.
            int nRandom = GetRandom(0, BData.nWorldTotalChance);
            int nFrom = 0;

            List<WorldData> listWorld = new List<WorldData>(BData.dictWorld.Values);
            for (int i=0; i<listWorld.Count; i++)
            {
                //기본값은 체크하지 않음
                if (!BData.listUnlockWorld.Contains(listWorld[i])) { continue; }
                if (listWorld[i].bLock) { continue; }

                int nTo = nFrom + listWorld[i].nChance;
                if (nFrom <= nRandom && nRandom < nTo)
                {
                    eNowWorldKey = listWorld[i].eKey;
                    break;
                }

                nFrom += listWorld[i].nChance;
            }

            // When the first roll gives eNormal and nUnlockWorldChance is positive, a second roll
            // over the locked entries of listUnlockWorld uses max(normal chance,
            // nUnlockWorldChance) as its range. Example: normal chance 100 and locked chances 10
            // and 20. Rolls 0 to 9 pick the first, 10 to 29 the second, and 30 to 99 keep eNormal.
            if (nUnlockWorldChance > 0 && eNowWorldKey == WorldKey.eNormal)
            {
                //일반월드 확률만 증가할 수 도있어서 체크
                int nMax = BData.GetWorld(WorldKey.eNormal).nChance;
                if (nUnlockWorldChance > nMax) { nMax = nUnlockWorldChance; }

                nRandom = GetRandom(0, nMax);
                nFrom = 0;

                for (int i = 0; i < BData.listUnlockWorld.Count; i++)
                {
                    //해금 월드 체크
                    if (!BData.listUnlockWorld[i].bLock) { continue; }

                    int nTo = nFrom + BData.listUnlockWorld[i].nChance;
                    if (nFrom <= nRandom && nRandom < nTo)
                    {
                        // Here the roll walks listUnlockWorld and reads its key and step from the
                        // same entry.
                        eNowWorldKey = BData.listUnlockWorld[i].eKey;
                        break;
                    }

                    nFrom += BData.listUnlockWorld[i].nChance;
                }
            }

            current.eNowWorld = eNowWorldKey;
        }
        else { current.eNowWorld = WorldKey.eNone; }

        //버프 체크(자동으로 되는 버프들...)
        RefreshGlobalBonus();

        //마왕 회복
        HealMawangByRate(1);

        //저장
        if(bSave) { SaveManager.PlayerDataSave(); }
    }

    //히어로 업 카드가 등장하는 일차
    public static int nHeroUpgradeCardDays 
    {
        get
        {
            //고정된 날짜에 등장
            int cnt = 38 + 40 * ((nRefDay + 20) / 40 - 1);
            // Traced: nRefDay 20 to 59 gives 38 and 60 to 99 gives 78. Below day 20 it gives -2,
            // which no row day (at least nRefDay + 1) can equal.
            return cnt;
        }
    }

    //영역 미사용 횟수
    public static void SetAreaDisuseTimes(long uID, int nVal) { PlayerAreaData dataArea = GetPlayerAreaData(uID); dataArea.nDisuseTimes = nVal; current.dictAreaBlueprint[uID] = dataArea; }

    //트리 포인트 제작 / 추가
    public static void SetTaskTreePoint(int x, int y) { int[,] arr = new int[,] { { x, y } }; current.listTaskTreePoint.Add(arr); }
    /// <summary>
    /// Each path point is a 1×2 array with x at [0,0] and y at [0,1]. The last entry is the current
    /// position, and both getters return -1 when the path is empty.
    /// </summary>
    public static int nNowTaskTreeX { get { if (current.listTaskTreePoint.Count > 0) { return current.listTaskTreePoint[current.listTaskTreePoint.Count - 1][0, 0]; } else { return -1; } } }
    public static int nNowTaskTreeY { get { if (current.listTaskTreePoint.Count > 0) { return current.listTaskTreePoint[current.listTaskTreePoint.Count - 1][0, 1]; } else { return -1; } } }
    /// <summary>
    /// There is no bounds check here: x must be 0 to 10 and y 0 to 19 for the 11×20 grid.
    /// </summary>
    public static TaskKey GetTaskCard(int x, int y) { return current.eTaskTree[x, y]; }

    //Rebirth 포인트(대행자 포인트)
    public static long nRebirthPt { get { return GetLong(ValueKey.eRebirthPt); } set { SetLong(ValueKey.eRebirthPt, value); } }
    
    //난이도 랭크
    public static int nDifficult { get { return GetInt(ValueKey.eDifficult); } }
    public static int nClearDiff { get { return GetInt(ValueKey.eClearDifficult); } set { SetInt(ValueKey.eClearDifficult, value); } }

    //퀘스트 클리어 처리
    public static void CompleteQuest(QuestType eID) { CompleteQuest(BData.GetQuest(eID)); }
    public static void CompleteQuest(QuestData data)
    {
        // Completed steps index listMax and listReward directly, so step n's values sit at index
        // n. Completion stops once all steps are done or when CheckQuest returns less than 1.
        int nCnt = GetPlayerQuestCompleteStep(data.eType);

        //모든 단계를 완료했으면
        if (nCnt >= data.listMax.Count) { return; }

        //리미트를 넘겼는지 체크
        if (CheckQuest(data) < 1) { return; }

        //저장
        if (current.dictQuest.ContainsKey(data.eType)) { current.dictQuest[data.eType] = current.dictQuest[data.eType] + 1; }
        else { current.dictQuest.Add(data.eType, 1); }

        //구글 플레이 업적 처리
        if (GPGSMgr.single != null)
        {
            GPGSMgr.single.CheckAchievement(data.eType, current.dictQuest[data.eType]);
        }

        // nCnt was read before the increment, so this is the reward of the step just finished.
        // Example: a first completion has nCnt 0 and shows listMax[0] in place of [V1].
        int nReward = data.listMax[nCnt];

        // Rebirth-level quests show their message on the game-over popup and all others on the
        // defence page. Neither is shown when that object is null.
        if (data.eType == QuestType.eLilithRebirthLv || data.eType == QuestType.eElizabethRebirthLv || data.eType == QuestType.eRebeccaRebirthLv || data.eType == QuestType.eEmmaRebirthLv || data.eType == QuestType.eTaniaRebirthLv || data.eType == QuestType.eFloriaRebirthLv || data.eType == QuestType.eMaryElleRebirthLv) 
        {
            if (PopupGameOver.single != null) { PopupGameOver.single.SetMessageBox(CALMENO.ItemType.eQuest, data.strDesc.Replace("[V1]", nReward.ToString()), "complete"); }
        }
        else 
        {
            if (pageDefence.obj != null) { pageDefence.obj.SetMessageBox(CALMENO.ItemType.eQuest, data.strDesc.Replace("[V1]", nReward.ToString()), "complete"); }
        }
    }
    public static int GetPlayerQuestCompleteStep(QuestType eType)
    {
        if (current.dictQuest.ContainsKey(eType)) { return current.dictQuest[eType]; }
        else { return 0; }
    }

    //날짜
    public static int nDay { get { return ObscuredPrefs.GetInt("CryptDay", 0); } set
        {
            //날짜 변경
            int nImsiDay = value - nDay;
            
            // nImsiDay was taken from the stored day before these writes. A positive value means
            // the day moved forward, and that condition gates the book gold below.
            current.nDay = value;
            nRefDay = value;
            current.nDay.RandomizeCryptoKey();
            nRefDay.RandomizeCryptoKey();
            ObscuredPrefs.SetInt("CryptDay", value);

            //변조 의심
            if (nRefDay != value)
            {
                // The obscured copy is compared with the value just written, and a mismatch calls
                // SetVIP(true).
                SetVIP(true);
            }

            //날짜가 바뀌었으면 새로운 랜덤 셈드
            UnityEngine.Random.InitState(GetRandomSeed(RandomKey.eNone));

            #region 최대 기록 - 일차 재기
            //최대 일차 기록
            LogKey keyNum = (LogKey)Enum.Parse(typeof(LogKey), "eDaysMaxDiff" + nDifficult.ToString());
            // The log key is looked up by name from the difficulty, so difficulty 3 reads
            // eDaysMaxDiff3. Enum.Parse throws ArgumentException if LogKey has no such member. The
            // same setter has already re-seeded Unity's random state from
            // GetRandomSeed(RandomKey.eNone).
            if (GetLog(keyNum) < nRefDay)
            {
                SetLog(keyNum, nRefDay);
            }
            #endregion

            #region 생존 퀘스트 진행
            //건설 기능 없이...
            if (PossibleQuest(QuestType.eNoBuildFunctionSurvival))
            {
                // Each survival quest below first raises its log to nRefDay, never lowering it,
                // and then asks CompleteQuest, which decides whether a step is reached.
                if (GetLog(LogKey.eNoBuildFunctionDays) < nRefDay) { SetLog(LogKey.eNoBuildFunctionDays, nRefDay); }
                CompleteQuest(QuestType.eNoBuildFunctionSurvival);
            }

            //몬스터 승급 기능 없이
            if (PossibleQuest(QuestType.eNoMWUpgradeSurvival))
            {
                if (GetLog(LogKey.eNoMWComposeDays) < nRefDay) { SetLog(LogKey.eNoMWComposeDays, nRefDay); }
                CompleteQuest(QuestType.eNoMWUpgradeSurvival);
            }

            //특수 방 제작 기능 없이
            if (PossibleQuest(QuestType.eNoSpecialModiRoomSurvival))
            {
                if (GetLog(LogKey.eNoSpecialModiRoomDays) < nRefDay) { SetLog(LogKey.eNoSpecialModiRoomDays, nRefDay); }
                CompleteQuest(QuestType.eNoSpecialModiRoomSurvival);
            }

            //상점 이용 없이
            if (PossibleQuest(QuestType.eNoDearlerSurvival))
            {
                if (GetLog(LogKey.eNoDealerDays) < nRefDay) { SetLog(LogKey.eNoDealerDays, nRefDay); }
                CompleteQuest(QuestType.eNoDearlerSurvival);
            }

            //문화체험 기능 없이
            if (PossibleQuest(QuestType.eNoCultureSurvival))
            {
                if (GetLog(LogKey.eNoCultureDays) < nRefDay) { SetLog(LogKey.eNoCultureDays, nRefDay); }
                CompleteQuest(QuestType.eNoCultureSurvival);
            }

            //휴식 기능 없이
            if (PossibleQuest(QuestType.eSurvivalNoRest))
            {
                if (GetLog(LogKey.eNoRestDays) < nRefDay) { SetLog(LogKey.eNoRestDays, nRefDay); }
                CompleteQuest(QuestType.eSurvivalNoRest);
            }

            //함정 없이
            if (PossibleQuest(QuestType.eSurvivalNoTrap))
            {
                if (GetLog(LogKey.eNoTrapDays) < nRefDay) { SetLog(LogKey.eNoTrapDays, nRefDay); }
                CompleteQuest(QuestType.eSurvivalNoTrap);
            }

            //2급 몬스터 미만 배치 없이
            if (PossibleQuest(QuestType.eSurvivalLeastGradeMonster2))
            {
                if (GetLog(LogKey.eBatchMonster1) < nRefDay) { SetLog(LogKey.eBatchMonster1, nRefDay); }
                CompleteQuest(QuestType.eSurvivalLeastGradeMonster2);
            }

            //3급 몬스터 미만 배치 없이
            if (PossibleQuest(QuestType.eSurvivalLeastGradeMonster3))
            {
                if (GetLog(LogKey.eBatchMonster2) < nRefDay) { SetLog(LogKey.eBatchMonster2, nRefDay); }
                CompleteQuest(QuestType.eSurvivalLeastGradeMonster3);
            }

            //4급 몬스터 미만 배치 없이
            if (PossibleQuest(QuestType.eSurvivalLeastGradeMonster4))
            {
                if (GetLog(LogKey.eBatchMonster3) < nRefDay) { SetLog(LogKey.eBatchMonster3, nRefDay); }
                CompleteQuest(QuestType.eSurvivalLeastGradeMonster4);
            }

            //5급 몬스터 미만 배치 없이
            if (PossibleQuest(QuestType.eSurvivalLeastGradeMonster5))
            {
                if (GetLog(LogKey.eBatchMonster4) < nRefDay) { SetLog(LogKey.eBatchMonster4, nRefDay); }
                CompleteQuest(QuestType.eSurvivalLeastGradeMonster5);
            }

            //이벤트 없이
            if (PossibleQuest(QuestType.eSurvivalNoEvent))
            {
                if (GetLog(LogKey.eNoEventDays) < nRefDay) { SetLog(LogKey.eNoEventDays, nRefDay); }
                CompleteQuest(QuestType.eSurvivalNoEvent);
            }

            //특수 전투카드 없이
            if (PossibleQuest(QuestType.eSurvivalNoSpecial))
            {
                if (GetLog(LogKey.eNoSpecialBattleDays) < nRefDay) { SetLog(LogKey.eNoSpecialBattleDays, nRefDay); }
                CompleteQuest(QuestType.eSurvivalNoSpecial);
            }

            //몬스터 증원도 없이
            if (PossibleQuest(QuestType.eSurvivalNoMonster))
            {
                if (GetLog(LogKey.eNoMonsterAddBatchDays) < nRefDay) { SetLog(LogKey.eNoMonsterAddBatchDays, nRefDay); }
                CompleteQuest(QuestType.eSurvivalNoMonster);
            }

            //보유 골드
            if (PossibleQuest(QuestType.eMaxGold))
            {
                CompleteQuest(QuestType.eMaxGold);
            }

            //마왕 레벨
            if (current.dataMW != null && PossibleQuest(QuestType.eMWLv))
            {
                // The level quest is checked only when a mawang data object exists; its log is
                // raised to the current level.
                if (GetLog(LogKey.eMWLvMax) < current.dataMW.nLevel) { SetLog(LogKey.eMWLvMax, current.dataMW.nLevel); }
                CompleteQuest(QuestType.eMWLv);
            }

            //골드박스 획득
            int nBoxClearCount = 0;

            // Book gold is added only when the day advanced, so setting the same or an earlier day
            // pays nothing. Each read book adds its value truncated to int.
            if (nImsiDay > 0 && isBookRead(BookKey.eWayRich1))
            {
                nBoxClearCount += (int)GetBookReadValue(BookKey.eWayRich1);
            }
            if (nImsiDay > 0 && isBookRead(BookKey.eWayRich2))
            {
                nBoxClearCount += (int)GetBookReadValue(BookKey.eWayRich2);
            }
            if (nImsiDay > 0 && isBookRead(BookKey.eWayRich3))
            {
                nBoxClearCount += (int)GetBookReadValue(BookKey.eWayRich3);
            }
            if (nImsiDay > 0 && isBookRead(BookKey.eWayRich4))
            {
                nBoxClearCount += (int)GetBookReadValue(BookKey.eWayRich4);
            }
            if (nImsiDay > 0 && isBookRead(BookKey.eWayRich5))
            {
                nBoxClearCount += (int)GetBookReadValue(BookKey.eWayRich5);
            }

            // This goes through the nGold setter, so it is clamped to nMaxGold and logged.
            if (nBoxClearCount > 0) { nGold += nBoxClearCount; }

            //종료일이 지난 고문 목록 갱신
            dictCompleteTorture.Clear();

            // The finished-torture list is rebuilt from scratch on each day change: every torture
            // whose end day is on or before nRefDay, stored as its copy.
            List<PlayerTortureData> ldata = new List<PlayerTortureData>(current.dictTorture.Values);
            for (int j = 0; j < ldata.Count; j++)
            {
                if (ldata[j].nEndDay <= nRefDay && !dictCompleteTorture.ContainsKey(ldata[j].uID))
                {
                    dictCompleteTorture.Add(ldata[j].uID, ldata[j].copy);
                }
            }
            #endregion
        }
    }

    //각종 전투수
    public static int nBossBattle { get { return GetInt(ValueKey.eBossBattle); } set { SetInt(ValueKey.eBossBattle, value); } }

    //특수 전투수
    public static int nSpecialBattle { get { return GetInt(ValueKey.eSpecialBattle); } set { SetInt(ValueKey.eSpecialBattle, value); } }

    //일반 전투수
    public static int nGeneralBattle { get { return GetInt(ValueKey.eGeneralBattle); } set { SetInt(ValueKey.eGeneralBattle, value); } }

    //보스/일반 전투수 = 흉명
    public static int nNotoriety { get
        {
            // Notoriety rises by one every two days and drops by five per boss battle. Example:
            // nRefDay 20 and one boss battle give 8 + (20 + 6 - 10) / 2 = 16. Integer division
            // truncates toward zero.
            return 8 + (nRefDay + 6 - (nBossBattle * 10)) / 2;
        } }

    //영혼 조각
    public static long uSoul { get { return ObscuredPrefs.GetLong("CryptSoul"); } set
        {
            // Soul is clamped to nDungeonMaxSoul before anything is stored. It is written to the
            // obscured field, SetLong and ObscuredPrefs, and a negative value calls SetVIP(true).
            if(value > nDungeonMaxSoul) { value = nDungeonMaxSoul; }

            uRefSoul = (ObscuredLong)value; uRefSoul.RandomizeCryptoKey();
            SetLong(ValueKey.eSoul, value);
            ObscuredPrefs.SetLong("CryptSoul", value);
            
            //변조 의심...
            if (value < 0)
            {
                SetVIP(true);
            }

            //현재 방어 페이지에 표시된 UI 업데이트
            if(pageDefence.obj != null) { pageDefence.obj.RefreshTopSoul(); }
        } }

    //최대 영혼 조각
    public static int nDungeonMaxSoul { get { return GetInt(ValueKey.eMaxSoul); } set
        {
            // Lowering the maximum does not clamp the current soul; only the next uSoul write
            // does.
            SetInt(ValueKey.eMaxSoul, value);

            //현재 방어 페이지에 표시된 UI 업데이트
            if (pageDefence.obj != null) { pageDefence.obj.RefreshTopSoul(); }
        }
    }

    //골드
    public static long nGold { get { return ObscuredPrefs.GetLong("CryptGold"); }
        set
        {
            // Gold is clamped to nMaxGold first. Only a rise over the previous value nRefGold is
            // added to eAccGold, so spending never lowers it. Example: going from 500 to 800 adds
            // 300.
            if (value > nMaxGold) { value = nMaxGold; }

            //누적 골드
            if (value > nRefGold)
            {
                AddLog(LogKey.eAccGold, (int)(value - nRefGold));
            }

            //내가 댑따 가졌던 최대
            if (GetLog(LogKey.eMaxGold) < value)
            {
                SetLog(LogKey.eMaxGold, (int)value);
            }

            //직전 골드 저장
            nRefGold = (ObscuredLong)value;
            // nRefGold is replaced only after the accumulation step, which needs the old value to
            // measure the rise.
            nRefGold.RandomizeCryptoKey();

            //저장
            SetLong(ValueKey.eGold, value);
            ObscuredPrefs.SetLong("CryptGold", value);

            //변조 의심...
            if (value < 0)
            {
                SetVIP(true);
            }

            //현재 방어 페이지에 표시된 UI 업데이트
            if (pageDefence.obj != null) { pageDefence.obj.RefreshTopGold(); }
        }
    }

    //MAX 마석(앵벌 상한선)
    public static long uMaxMaseog{ get
        {
            // Earned maseog is recomputed on every read. It starts as rebirth level times the
            // per-level amount, and the additions below follow.
            long all = nUserRebirthLv * nLvMaseog;
            
            // 마석획득 = 부활레벨 * 레벨당마석수 + 퀘스트보상 + 상점구매 + 도전과제 + 출석보상

            //퀘스트 보상
            List<QuestType> list = new List<QuestType>(current.dictQuest.Keys);
            // Each quest adds listReward[0] through listReward[nCnt - 1], one per completed step.
            // Example: 2 steps with rewards 5 and 10 add 15.
            for (int i = 0; i < list.Count; i++)
            {
                int nCnt = GetPlayerQuestCompleteStep(list[i]);

                //전체 횟수 만큼 보상 제공
                if (nCnt <= 0) { continue; }

                QuestData data = BData.GetQuest(list[i]);
                for (int j = 0; j < nCnt; j++)
                {
                    all += data.listReward[j];
                }
            }

            //상점 구매
            List<ShopID> listKey = new List<ShopID>(current.dictShop.Keys);

            //모든 패키지
            List<RebirthStorePackData> listPack = new List<RebirthStorePackData>();
            listPack.AddRange(BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog));

            //구매품
            //전체 아이템 리스트를 돌아야 정확한 비용이 나옴
            for (int i = 0; i < listKey.Count; i++)
            {
                // Shop IDs are turned into ValueKey by name, and Enum.Parse throws if there is no
                // match. For each detail key of that pack, each maseog-category pack listing the
                // key adds its cost.
                RebirthStorePackData data = BData.GetRebirthStorePackData((CALMENO.ValueKey)Enum.Parse(typeof(ValueKey), listKey[i].ToString()));
                for (int j = 0; j < data.listDetail.Count; j++)
                {
                    ValueKey eKey = data.listDetail[j];
                    for (int k = 0; k < listPack.Count; k++)
                    {
                        if (listPack[k].listDetail.Contains(eKey))
                        {
                            all += listPack[k].nCost;
                        }
                    }
                }
            }

            //도전과제
            all += CheckChallengeBattleClear(ChallengeBattleKey.eMetronome, 0)			? long.Parse(GetChallengeReward(ChallengeBattleKey.eMetronome, 0)) : 0;
            // Each listed challenge step, when cleared, adds its reward string parsed as a long.
            all += CheckChallengeBattleClear(ChallengeBattleKey.eChoiceAB, 0)			? long.Parse(GetChallengeReward(ChallengeBattleKey.eChoiceAB, 0)) : 0;
            all += CheckChallengeBattleClear(ChallengeBattleKey.eCareMawang, 0)			? long.Parse(GetChallengeReward(ChallengeBattleKey.eCareMawang, 0)) : 0;
            all += CheckChallengeBattleClear(ChallengeBattleKey.ePoorTenant, 0)			? long.Parse(GetChallengeReward(ChallengeBattleKey.ePoorTenant, 0)) : 0;
            all += CheckChallengeBattleClear(ChallengeBattleKey.eBreakIllusion, 0)		? long.Parse(GetChallengeReward(ChallengeBattleKey.eBreakIllusion, 0)) : 0;
            all += CheckChallengeBattleClear(ChallengeBattleKey.eUnknownFate, 0)		? long.Parse(GetChallengeReward(ChallengeBattleKey.eUnknownFate, 0)) : 0;
            all += CheckChallengeBattleClear(ChallengeBattleKey.eEarthquake, 0)			? long.Parse(GetChallengeReward(ChallengeBattleKey.eEarthquake, 0)) : 0;
            all += CheckChallengeBattleClear(ChallengeBattleKey.eFixedFate, 0)			? long.Parse(GetChallengeReward(ChallengeBattleKey.eFixedFate, 0)) : 0;
            all += CheckChallengeBattleClear(ChallengeBattleKey.eFixedFate, 1)			? long.Parse(GetChallengeReward(ChallengeBattleKey.eFixedFate, 1)) : 0;
            all += CheckChallengeBattleClear(ChallengeBattleKey.eFixedFate, 2)			? long.Parse(GetChallengeReward(ChallengeBattleKey.eFixedFate, 2)) : 0;
            all += CheckChallengeBattleClear(ChallengeBattleKey.ePrimitiveBattle, 0)	? long.Parse(GetChallengeReward(ChallengeBattleKey.ePrimitiveBattle, 0)) : 0;

            //출석 보상
            int nRewardStep = current.listAttend.Count;
            int nRewardStepMax = 28;

            //총 출석값 1~28 = 날짜
            if (nRewardStep > nRewardStepMax) { nRewardStep = nRewardStepMax; }

            // The attendance count is capped at 28: the first 14 days pay 10 each and days 15 to
            // 28 pay 20 each. Example: 20 days give 14 × 10 + 6 × 20 = 260, and 28 days give 420.
            int nDayNormalReward = nRewardStep - 14 < 0 ? nRewardStep : 14;
            int nDayRareReward = nRewardStep - 14 > 0 ? nRewardStep - 14 : 0;
            all += nDayNormalReward * 10 + nDayRareReward * 20;

            return all;
        }
    }
    /// <summary>
    /// Spendable maseog is earned minus spent, and both parts are recomputed on each read.
    /// </summary>
    public static long uMaseog { get { return uMaxMaseog - uConsMaseog; } }
    public static long uConsMaseog { get
        {
            long used = 0;

            //구매품
            //이미 구매한 아이템에 구매 횟수 곱해서 합치기
            List<RebirthStorePackData> listPack = new List<RebirthStorePackData>();
            listPack.AddRange(BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog));
            for (int i = 0; i < listPack.Count; i++)
            {
                for (int j = 0; j < listPack[i].listDetail.Count; j++)
                {
                    // Each detail key's total buy count is multiplied by its pack's cost, so a
                    // pack with several detail keys is charged once per key.
                    used += GetRebirthStoreTotalBuyCnt(listPack[i].listDetail[j]) * listPack[i].nCost;
                }
            }

            return used;
        } }

    //화폐 반환해야되는 회귀 상점 비용
    public static int GetReturnMaseogCost(ValueKey _eKey)
    {
        //모든 패키지
        List<RebirthStorePackData> listPack = new List<RebirthStorePackData>();
        listPack.AddRange(BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog));

        // This returns the cost of the first maseog pack that lists the key, or 0 when none does.
        for (int k = 0; k < listPack.Count; k++)
        {
            RebirthStorePackData pack = listPack[k];
            if (pack.listDetail.Contains(_eKey))
            {
                return pack.nCost;
            }
        }

        return 0;
    }

    //몬스터
    public static PlayerMonsterData GetPlayerMonster(long uid) { if (current.dictMonster.ContainsKey(uid)) { return current.dictMonster[uid]; } else { return null; } }

    //영역 좌표
    public static Vector2 GetPlayerAreaPosition(long uid) { if (current.dictAreaBlueprint.ContainsKey(uid)) { return new Vector2(current.dictAreaBlueprint[uid].fAreaPositionX, current.dictAreaBlueprint[uid].fAreaPositionY); } else { return Vector2.zero; } }

    //영역 클래스
    public static PlayerAreaData GetPlayerAreaData(long uID) { if (current.dictAreaBlueprint.ContainsKey(uID)) { return current.dictAreaBlueprint[uID]; } else { return null; } }

    //로딩 데이터에서 영역 클래스 가져오기 (전투 데이터)
    public static BattleAreaData GetBattleAreaData(long uID) { if (dictBattleArea.ContainsKey(uID)) { return dictBattleArea[uID]; } else { return null; } }

    //플레이어 영역들
    //업그레이드 가능한 영역 (제단 제외)
    public static List<long> GetUnupgradePlayerAreas()
    {
        // This collects the uIDs of areas whose isUpgradable is true. It skips rooms set to eNone
        // or eDarkRoad and rooms whose type is shrine.
        List<PlayerAreaData> list = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        List<long> re = new List<long>();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].eRoomID.Equals(RoomKey.eNone)) { continue; }
            if (list[i].eRoomID.Equals(RoomKey.eDarkRoad)) { continue; }
            if (BData.GetRoom(list[i].eRoomID).eRoomType.Equals(RoomType.eShrine)) { continue; }

            if (!list[i].isUpgradable) { continue; }

            re.Add(list[i].uID);
        }

        return re;
    }
}
