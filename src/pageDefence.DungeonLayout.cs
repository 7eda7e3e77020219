/*
 * Sets up a dungeon battle and rebuilds the dungeon's areas and rooms. SetBattle resets scores and
 * fills the hero spawn queue, works out hero stats, gold and spawn interval. RefreshGoddess fills
 * dictGoddess and the buff replacement maps. RefreshDungeon either rebuilds everything through
 * RefreshArea, which creates area objects, adjacency and entry rails and then calls RefreshRoom,
 * or calls RefreshRoom alone. RefreshRoom reads dictArea, so areas must exist before rooms are
 * placed. The gold and soul helpers update the counters and pulse their labels.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using System.Linq;

public partial class pageDefence : UIMgr
{
    #region Dungeon Function
    /// <summary> 전투 세팅 함수(전투 데이터 조건 설정) </summary>
    void SetBattle() // [Move To pageDefence]
    {
        // The bonus fields restart at 1, not 0, because the hero health and attack formulas below
        // multiply by them.
        dictPowerDesc.Clear();                          //* 강화 항목 가이드 사전 리셋
        GC.fHighestDmg = 0;                             //* 최고 데미지 값 리셋
        fHeroKillScore = 0;                             //* 용사 처치 점수 리셋
        fEliteKillScore = 0;                            //* 정예 처치 점수 리셋
        fBossKillScore = 0;                             //* 보스 처치 점수 리셋
        fHeroBonus = 1;                                 //* 용사 보너스 값 초기화
        fHeroBossBattleBonus = 1;
        
        
        listSaveMonster.Clear();                        //* 몬스터 목록 리셋
        // Keeps the monster list that GC returns at battle start.
        listSaveMonster.AddRange(GC.GetPlayerMonsterList(false)); //* 몬스터 목록 저장
        // The gold range grows with the boss battle count. For example, nBossBattle 2 gives
        // GetRandom(16, 35).
        nBattleGold = GC.GetRandom(14 + GC.nBossBattle, 25 + 5 * GC.nBossBattle);// 전투 별 루비 획득 넘버 생성
        if(GC.nBossBattleVictoryGold > 0 && eBattleKind == CALMENO.TaskKey.eBossBattle)
        {
            nBattleGold += GC.nBossBattleVictoryGold;
        }
        // The cast truncates, so 21 gold with an fGoldBonus of 1.5 gives 31, not 31.5.
        nBattleGold = (int)(nBattleGold*GC.fGoldBonus);

        listTempCreateHero.Clear();
               
        // This is the pool that extra heroes are drawn from: the boss's minions in a boss battle,
        // otherwise the heroes of the battle's grade.
        List<CALMENO.UnitData> listTempUnitData = new List<CALMENO.UnitData>(); // 보스전이면
        CALMENO.BossBattleData bbData = null;
        bool isBossBattle = eBattleKind == CALMENO.TaskKey.eBossBattle;
        CALMENO.UnitData bossData = null;
        if (isBossBattle)
        {
            // Heroes gain 1% per boss battle count. For example, nBossBattle 10 multiplies by 1.1.
            fHeroBossBattleBonus *= (1 + GC.nBossBattle * 0.01f);
            bbData = BData.GetBossBattleData(GC.nBossBattle);
            bossData = BData.GetUnit(bbData.sBossID);

            // The boss uses one notoriety point, because it takes a queue slot of its own. It goes
            // in first, which is why nBossIndex is 0 in boss battles.
            nTempNotoriety--;
            listTempCreateHero.Add(bossData.sID);
            // When CheckDifficult(15) passes, a second copy of the boss is queued.
            if(GC.CheckDifficult(15) && bossData != null)
            {
                listTempCreateHero.Add(bossData.sID);
            }

            List<CALMENO.UnitData> listMinion = new List<CALMENO.UnitData>();
            for(int i = 0; i < bbData.listMinionSID.Count; i++)
            {
                listMinion.Add(BData.GetUnit(bbData.listMinionSID[i]));
            }

            listTempUnitData.AddRange(listMinion);
        }
        else
        {
            listTempUnitData.AddRange(BData.GetHeroByGrade(eBattleKind));
        }

        // 용사 사냥꾼의 마크 : 용사 추가
        if(GC.CheckRelic(CALMENO.RelicKey.eDragonHunterMark))
        {
            // The relic adds unit ID 10023 to the queue without spending notoriety.
            listTempCreateHero.Add((short)10023);
        }

        // Each remaining notoriety point queues one random unit from the pool. Once the queue
        // reaches nMaxHeroCreate, each point adds 0.01 to fHeroBonus instead. For example, with a
        // queue of 1, a max of 10 and notoriety 12, nine units are added and fHeroBonus ends at
        // 1.03.
        while(nTempNotoriety > 0)
        {
            if (listTempCreateHero.Count < nMaxHeroCreate)
            {
                CALMENO.UnitData addData = listTempUnitData[GC.GetRandom(0, listTempUnitData.Count)]; //* 리스트 생성
                listTempCreateHero.Add(addData.sID);                                          //* 용사 임시 리스트에 추가
            }
            else
            {
                fHeroBonus += 0.01f;
            }
            nTempNotoriety--;                                                                 //* 악명 임시값 차감
        }

        // Example with nDifficult 0, nRefDay 10 and nBossBattle 0: 20 + 26 × (1 + 0.08 + 0.35) =
        // 57.18, before the bonus multipliers.
        GC.fHeroHealth = (20 + GC.nDifficult / 2 + (26 + GC.nDifficult / 2) * (GC.nRefDay * 0.1f + GC.nRefDay * GC.nRefDay * 0.0008f + (GC.nBossBattle + 1) * (GC.nBossBattle + 1) * 0.35f)) * fHeroBonus * fHeroBossBattleBonus;
        // Example with nBossBattle 0 and nRefDay 10: 6 + 0 + 1 + 1 × 2 × 0.35 = 7.7, before the
        // bonus multipliers.
        GC.fHeroAttack = (6 + GC.nBossBattle* 2 + GC.nRefDay * 0.1f + (GC.nBossBattle + 1) * (GC.nBossBattle + 2) * 0.35f) * fHeroBonus * fHeroBossBattleBonus;
        // 용사 스피드 [(생존일+100)^2]의 로그값 20000 로그값으로 계산
        GC.fHeroSpeed = Mathf.Log((100 + GC.nRefDay) * (100 + GC.nRefDay), 20000);

        // In normal battles the boss index is drawn starting from 2, so the first queued heroes
        // are never the boss.
        nBossIndex = isBossBattle == true ? 0 : GC.GetRandom(2, listTempCreateHero.Count);//* 보스 인덱스 활성화(보스 전투면 보스 처리를 위해 0)
        // More heroes give a shorter cycle that approaches fHeroCreateEndTimePer. For example, 10
        // heroes give 40 × p / 10 = 4p.
        fHeroCreateCycle = (30 + listTempCreateHero.Count) * fHeroCreateEndTimePer / listTempCreateHero.Count;//* 용사 최대 인원에 따른 용사 생성 주기 산출
        // The big door shortens the cycle and the small door lengthens it. For example, values of
        // 0.2 and 0.1 give 0.8 × 1.1 = 0.88 of the cycle.
        fHeroCreateCycle *= 1 - GC.GetRelicValue01(CALMENO.RelicKey.eBigDimensionDoor); // 큰 차원의 문
        fHeroCreateCycle *= 1 + GC.GetRelicValue01(CALMENO.RelicKey.eSmallDimensionDoor); // 작은 차원의 문

        bEnterWorldTreeSeed = false;
    }

    /// <summary>
    /// Rebuilds dictGoddess from three sources: the boss battle's fixed goddesses, a seeded draw
    /// for special battles, and a 5% draw for general battles. It then appends their descriptions
    /// to txtGoddess and rebuilds the buff replacement maps from GC.CheckGoddess.
    /// </summary>
    public void RefreshGoddess()
    {
        #region 여신 핵심
        

        CALMENO.BossBattleData bbData = null;
        bool isBossBattle = eBattleKind == CALMENO.TaskKey.eBossBattle;
        
        if (isBossBattle)
        {
            bbData = BData.GetBossBattleData(GC.nBossBattle);
        }

        dictGoddess.Clear();

        // 여신 딕셔너리 갱신(추가형)
        // 보스 5스테이지마다 증가량 추가
        float GoddessValueIncrementPerBoss = GC.nBossBattle / 5;
        // Each goddess value is fBaseValue + fGrowValue × GoddessValueIncrementPerBoss. For
        // example, nBossBattle 10 gives 2, so a base of 0.1 and a grow of 0.05 give 0.2.
        // Dictionary.Add throws on a repeated key, so each type may appear only once across all
        // sources.
        if(eBattleKind == CALMENO.TaskKey.eBossBattle && GC.eDungeonUIType == CALMENO.UIActionType.eBattle)
        {
            CALMENO.GoddessData tempGoddessData = null;
            foreach(var goddess in bbData.listGoddess)
            {
                tempGoddessData = BData.GetGoddessData(goddess);
                dictGoddess.Add(tempGoddessData.eType, tempGoddessData.fBaseValue + tempGoddessData.fGrowValue * GoddessValueIncrementPerBoss);
            }
        }

        // The draws work on a copy, so removing picked entries leaves BData.listRepeatGoddess
        // unchanged.
        List<CALMENO.GoddessData> listRepeatGoddessData = new List<CALMENO.GoddessData>(BData.listRepeatGoddess);

        // 스페셜 배틀 전용 여신
        if(GC.CheckDifficult(24) == true && eBattleKind == CALMENO.TaskKey.eSpecialBattle && GC.eDungeonUIType == CALMENO.UIActionType.eBattle)
        {
            // Reseeds the special battle goddess random key with the special battle counter before
            // rolling.
            GC.SetRandomSeed(CALMENO.RandomKey.eSpecialBattleGoddess, GC.nSpecialBattle);
            int randomGoddessNum = GC.GetRandom(0, 100);
            int randomGoddessCount; // Default = 1
            // A roll below 10 gives three goddesses, 10 to 49 gives two, and 50 or above gives
            // one.
            if(randomGoddessNum < 50)
            {
                if(randomGoddessNum < 10)
                {
                    randomGoddessCount = 3;
                }
                else
                {
                    randomGoddessCount = 2;
                }
            }
            else
            {
                randomGoddessCount = 1;
            }

            // Each pick is removed from the copy, so one call never picks the same entry twice.
            for(int i = 0; i < randomGoddessCount; i++)
            {
                var goddesss = listRepeatGoddessData[GC.GetRandom(0, listRepeatGoddessData.Count)];
                dictGoddess.Add(goddesss.eType, goddesss.fBaseValue + goddesss.fGrowValue * GoddessValueIncrementPerBoss);
                listRepeatGoddessData.Remove(goddesss);
            }
        }

        // 일반전투 전용 여신(5%)
        if (GC.CheckDifficult(26) == true && eBattleKind == CALMENO.TaskKey.eGeneralBattle && GC.eDungeonUIType == CALMENO.UIActionType.eBattle)
        {
            // Reseeds with the general battle counter. Only a roll below 5 adds a goddess.
            GC.SetRandomSeed(CALMENO.RandomKey.eGeneralBattleGoddess, GC.nGeneralBattle);
            int randomGoddessNum = GC.GetRandom(0, 100);
            if(randomGoddessNum < 5)
            {
                var goddess = listRepeatGoddessData[GC.GetRandom(0, listRepeatGoddessData.Count)];
                dictGoddess.Add(goddess.eType, goddess.fBaseValue + goddess.fGrowValue * GoddessValueIncrementPerBoss);
                listRepeatGoddessData.Remove(goddess);
            }
        }

        // This list is used only for its count, to place newlines and to decide whether the text
        // is shown.
        List<float> listGoddesslist = new List<float>(dictGoddess.Values);

        // 여신 핵심 텍스트 갱신
        List<CALMENO.BuffData> buffData = new List<CALMENO.BuffData>(BData.dictBuff.Values);

        int goddessIndex = 0;
        foreach(var goddess in dictGoddess)
        {
            CALMENO.GoddessData goddessData = BData.GetGoddessData(goddess.Key);

            string descString = goddessData.strDesc;
            for (int i = 0; i < buffData.Count; ++i)
            {
                // Each pass swaps one buff placeholder for its localized name in orange. [V1]
                // becomes the raw value and [V1P] becomes a whole percentage, so 0.25 shows as 25
                // percent.
                descString = descString.Replace(buffData[i].strReplace, "<color='orange'>" + BData.GetStrings(buffData[i].strName) + "</color>").Replace("[V1]", goddess.Value.ToString()).Replace("[V1P]", goddess.Value.ToString("P0"));
            }
            txtGoddess.text += descString;
            // A newline goes between entries but not after the last one.
            if(goddessIndex != listGoddesslist.Count-1)
            {
                txtGoddess.text += '\n';
            }
            goddessIndex++;
        }
        // The goddess text is hidden when no goddess was added.
        txtGoddess.gameObject.SetActive(listGoddesslist.Count > 0);





        // Both maps are rebuilt from scratch and map an original buff key to its replacement. The
        // monster keys checked here are all different, and so are the hero keys, so the Add calls
        // cannot collide.
        dictReplaceHeroBuff.Clear();
        dictReplaceMonsterBuff.Clear();

        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonUndeadToCorrupt))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eUndead, CALMENO.BuffKey.eCorrupt);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonShieldToCorrupt))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eShield, CALMENO.BuffKey.eCorrupt);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonHasteToSlow))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eHaste, CALMENO.BuffKey.eSlow);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonFocusToWeak))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eFocus, CALMENO.BuffKey.eWeak);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonBlockToVulnerable))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eBlock, CALMENO.BuffKey.eVulnerable);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonArmorToShock))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eArmor, CALMENO.BuffKey.eShock);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonRegenToPoison))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eRegen, CALMENO.BuffKey.ePoison);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonEvadeToCorrupt))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eEvade, CALMENO.BuffKey.eCorrupt);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonImmuneToCurse))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eImmune, CALMENO.BuffKey.eCurse);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonThornsToCorpsebomb))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eThorns, CALMENO.BuffKey.eCorpsebomb);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonAbsorbToCorrupt))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eAbsorb, CALMENO.BuffKey.eCorrupt);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonMirrorToBetray))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eMirror, CALMENO.BuffKey.eBetray);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonHateToCorrupt))
        {
            dictReplaceMonsterBuff.Add(CALMENO.BuffKey.eHate, CALMENO.BuffKey.eCorrupt);
        }
        // From here on, the replacements apply to hero buffs.
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroBurnToRegen))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eBurn, CALMENO.BuffKey.eRegen);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroStunToHate))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eStun, CALMENO.BuffKey.eHate);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroPoisonToRegen))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.ePoison, CALMENO.BuffKey.eRegen);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroShockToArmor))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eShock, CALMENO.BuffKey.eArmor);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroWeakToFocus))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eWeak, CALMENO.BuffKey.eFocus);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroConfuseToFocus))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eConfuse, CALMENO.BuffKey.eFocus);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroVulnerableToblock))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eVulnerable, CALMENO.BuffKey.eBlock);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroFearToImmune))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eFear, CALMENO.BuffKey.eImmune);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroCorpsebombToRegen))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eCorpsebomb, CALMENO.BuffKey.eRegen);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroCharmToHaste))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eCharm, CALMENO.BuffKey.eHaste);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroBlindToFocus))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eBlind, CALMENO.BuffKey.eFocus);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroCurseToImmune))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eCurse, CALMENO.BuffKey.eImmune);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroBetrayToHate))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eBetray, CALMENO.BuffKey.eHate);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroFrostbiteToHate))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eFrostbite, CALMENO.BuffKey.eHate);
        }
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroCorruptToHate))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eCorrupt, CALMENO.BuffKey.eHate);
        }
        // This goddess has no Mon or Hero prefix, but its replacement is stored in the hero map.
        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessStiffToSwift))
        {
            dictReplaceHeroBuff.Add(CALMENO.BuffKey.eStiff, CALMENO.BuffKey.eSwift);
        }

        #endregion
    }

    /// <summary> 난이도 별 구성에 맞는 지역 배치 함수 </summary>
    public void RefreshArea() // [Move To pageDefence]
    {
        
        // 지역 초기화
        #region 상수 설정
        int xA = 0, xB = 0;                                     //* 지역 인덱스 초기화
        // xA and yA track the largest grid X and Y, and xB and yB the smallest. All start at 0 and
        // only move outward, so the bounds always contain column 0 and row 0.
        int yA = 0, yB = 0;                                     //* 지역 인덱스 초기화
        #endregion

        // 지역 리프래쉬(리셋)
        foreach (var area in dictArea)
        {
            // The old area objects are destroyed before the dictionaries that point to them are
            // cleared.
            Destroy(area.Value.gameObject);                     //* 지역 제거
        }

        // 지역 대한 데이터 초기화
        GC.dictAdjacentArea.Clear();
        dictArea.Clear();
        dictAreaByInout.Clear();
        dictAreaByCenter.Clear();

        // 용사 시작 위치 초기화
        dictStartPos.Clear();
        // The middle rail always gets an entry. The top and bottom rails are enabled and
        // registered only at difficulty 18 or 25.
        dictStartPos.Add(trYM, Vector2.zero);                       // 중간 레일은 무조건 값 등록
        if(GC.CheckDifficult(18) || GC.CheckDifficult(25)) // 난이도18 or 난이도 25
        {
            dictStartPos.Add(trYT, Vector2.zero);
            dictStartPos.Add(trYB, Vector2.zero);
            trYT.gameObject.SetActive(true);
            trYB.gameObject.SetActive(true);
        }
        else
        {
            trYT.gameObject.SetActive(false);
            trYB.gameObject.SetActive(false);
        }

        // 지역 리스트(ex. 15 지역 * 10 = 150지역)
        List<CALMENO.PlayerAreaData> listArea = new List<CALMENO.PlayerAreaData>(GC.current.dictAreaBlueprint.Values); //* 지역 리스트 생성

        // 여백 지역 가로, 세로값 찾기 
        for (int i = 0; i < listArea.Count; i++)
        {
            // Dark road areas do not stretch the bounds, but the loop below still builds an object
            // for them.
            if (listArea[i].eRoomID.Equals(CALMENO.RoomKey.eDarkRoad)) continue;
            int nGridX = listArea[i].nGridX, nGridY = listArea[i].nGridY; // 그리드 값 저장

            //* 가로 여백 찾기
            if (nGridX < xB) { xB = nGridX; } else if (nGridX > xA) { xA = nGridX; }

            //* 세로 여백 찾기
            if (nGridY < yB) { yB = nGridY; } else if (nGridY > yA) { yA = nGridY; }
        }
        // Picks a prefab from where the area sits relative to the bounds: the left and right
        // columns get edge pieces, the top and bottom rows get C01 or C03, and anything else gets
        // C02. For example, with rows -2 to 2, the area at (xB, 0) skips the R02 case and becomes
        // C02.
        for (int i = 0; i < listArea.Count; i++)//* 지역 리스트 생성
        {
            #region 지역 상하 인풋 생성

            Area scArea = null;
            string prefabName = string.Empty;                   //* 프리팹 초기화

            // box 용사 진입구
            if (listArea[i].nGridX == xB && listArea[i].nGridY == yA &&
                dictStartPos.ContainsKey(trYT)) // xB,yA 에 해당하는 방(위쪽)이 존재한다면
            {
                // When the top rail is enabled, the top-left corner becomes an open C01 piece and
                // the rail moves to that area's height.
                prefabName = "C01";        // C01 ← C1
                trYT.position = new Vector2(trYT.position.x, GC.GetPlayerAreaPosition(listArea[i].uID).y); // 입구 위아래로 이동
            }
            else if (listArea[i].nGridX == xB && listArea[i].nGridY == yA)
            {
                prefabName = "R01";  // R01   ← R1
            }
            else if (listArea[i].nGridX == xB && listArea[i].nGridY == yB &&
                dictStartPos.ContainsKey(trYB))
            {
                // The bottom-left corner gets the same treatment for the bottom rail.
                prefabName = "C03";        // C03 ← C3
                trYB.position = new Vector2(trYB.position.x, GC.GetPlayerAreaPosition(listArea[i].uID).y); // 입구 위아래로 이동
            }
            else if (listArea[i].nGridX == xB && listArea[i].nGridY == yB)
            {
                prefabName = "R03";  // R03   ← R3
            }
            else if (listArea[i].nGridX == xB && listArea[i].nGridY < yA && listArea[i].nGridY != 0)
            {
                prefabName = "R02";  // R02   ← R2 (중앙 미포함/Y값이 0이 아님)
            }
            else if (listArea[i].nGridX == xA && listArea[i].nGridY == yA)
            {
                prefabName = "L01";  // L01   ← L1
            }
            else if (listArea[i].nGridX == xA && listArea[i].nGridY == yB)
            {
                prefabName = "L03";  // L03   ← L3
            }
            else if (listArea[i].nGridX == xA && listArea[i].nGridY < yA && listArea[i].nGridY != 0)
            {
                // As on the left side, row 0 is left out, so (xA, 0) becomes C02.
                prefabName = "L02";  // L02   ← L2 (중앙 미포함/Y값이 0이 아님)
            }
            else if (listArea[i].nGridY == yB)
            {
                prefabName = "C03";  // C3(상)
            }
            else if (listArea[i].nGridY == yA)
            {
                prefabName = "C01";  // C1(하)
            }
            else
            {
                prefabName = "C02";
            }

            #endregion

            // 프리팹 별 지역 생성
            GameObject objMap = Instantiate(ResourceMgr.GetMapPrefab(prefabName)); //* 기본 배치 지역 프리팹 생성
            objMap.transform.SetParent(trAreaGrp);               //* 지역 그룹 위치 설정
            // The local position is set after parenting, so the area is placed relative to
            // trAreaGrp.
            objMap.transform.localPosition = GC.GetPlayerAreaPosition(listArea[i].uID);// 지역 위치 설정

            scArea = objMap.GetComponent<Area>();               //* 지역 컴포넌트 생성
            scArea.InitArea(listArea[i].uID);

            // Areas are keyed by uID, so a repeated uID would throw here.
            dictArea.Add(listArea[i].uID, scArea);          //* 지역 추가

            // Neighbours are all areas within one grid step, diagonals included. For example,
            // (2,1) gets cells with x from 1 to 3 and y from 0 to 2. Dark road and empty areas
            // count, and so can two entries sharing the same cell.
            GC.dictAdjacentArea.Add(listArea[i].uID, new List<long>()); // 인접 지역 리스트 초기화
            for (int j = 0; j < listArea.Count; j++)
            {
                // 자기 자신 ㅌ패스
                if (listArea[i].nGridX == listArea[j].nGridX && listArea[i].nGridY == listArea[j].nGridY) continue;
                // 비교군이 자신보다 (1)만큼 작으면 패스
                if (listArea[j].nGridX < listArea[i].nGridX - 1) continue;
                // 비교군이 자신보다 (1)만큼 크면 패스
                if (listArea[j].nGridX > listArea[i].nGridX + 1) continue;
                // 비교군 Y값이 자신보다 (1)만큼 작으면 패스
                if (listArea[j].nGridY < listArea[i].nGridY - 1) continue;
                // 비교군이 자신보다 (1)만큼 크면 패스
                if (listArea[j].nGridY > listArea[i].nGridY + 1) continue;

                GC.dictAdjacentArea[listArea[i].uID].Add(listArea[j].uID);
            }
        }
        // For example, rows from -2 to 2 give 5.
        nDungeonHorizonCount = yA - yB + 1;     //* 세로 사이즈
        // This counts from column 0 up to xA, so xA 9 gives 10.
        nDungeonVerticalCount = xA + 1;       //* 가로 사이즈

        // RefreshRoom runs last because it looks rooms up through dictArea, which the loop above
        // has just filled.
        RefreshRoom();                              //* 방 리프레쉬 적용

        // This flag makes later RefreshDungeon calls rebuild only the rooms.
        bSetArea = true;                            //* 지역이 설정되었다는 bool 값 활성화
    }
    /// <summary> 지역 전용 방 배치 함수 </summary>
    public void RefreshRoom() // [Move To pageDefence]
    {
        // 딕셔너리 초기화
        dictRoom.Clear();
        GC.listAdjacentAlter.Clear();
        GC.dictHaveRoom.Clear();
        listTrap.Clear();

        bool bUsedField = false; // 사용가능한 지역인지
        Room scRoom = null;//* 현재 Room 컴포넌트
        long nAreaUID = 0;//* 지역 키
        CALMENO.RoomData rRoom = null;//* Room 데이터


        // 방 배치
        List<CALMENO.PlayerAreaData> listArea = new List<CALMENO.PlayerAreaData>(GC.current.dictAreaBlueprint.Values); //* 지역 리스트 생성                     

        // 지역 list for문
        long eAltarKey = -1;
        int nTrapCount = 0;
        bHaveWorldSeedling = false;
        // Every area that has an object is reset first: its room reference is released, the frame
        // is turned on and the temporary room is hidden. Only areas with a room go on past the
        // eNone check.
        for (int i = 0; i < listArea.Count; i++)
        {
            // 지역 리프레쉬
            if (!dictArea.ContainsKey(listArea[i].uID)) continue;
            dictArea[listArea[i].uID].scRoom = null; // 지역의 방 참조 -> 해제
            dictArea[listArea[i].uID].srAreaFrame.enabled = true; // 지역 프레임 활성화
            dictArea[listArea[i].uID].scTempRoom.gameObject.SetActive(false); // 스왑을 위한 임시 방 끄기
            dictArea[listArea[i].uID].RefreshBuilChk(false); // 지역 계약, 각성 버튼 끄기

            // 방이 없으면 continue
            if (listArea[i].eRoomID == CALMENO.RoomKey.eNone) continue;

            rRoom = BData.GetRoom(listArea[i].eRoomID); // 데이터 저장
            nAreaUID = listArea[i].uID;                 // Value 저장

            // 임시 방을 가지고 작업
            scRoom = dictArea[nAreaUID].scTempRoom;

            // A room is usable if the blueprint marks it usable, or if it is a shrine while the
            // eAllShrineSeal world is active.
            bUsedField = listArea[i].isUsable || ((rRoom.eRoomType == CALMENO.RoomType.eShrine && GC.CheckPlayerWorld(CALMENO.WorldKey.eAllShrineSeal)));
            scRoom.InitRoom(dictArea[nAreaUID], rRoom.eRoomKey, bUsedField);
            // dictRoom holds only the areas that have a room.
            dictRoom.Add(nAreaUID, scRoom);

            // If several rooms are altars, the last one in the loop becomes the altar.
            if (rRoom.bAlter)
            {
                eAltarKey = nAreaUID;
            }

            // Dark road rooms are left out of the stock counts and are kept as MWRoom instead.
            if (!rRoom.eRoomKey.Equals(CALMENO.RoomKey.eDarkRoad))
            {
                // 방 재고 확인
                if (GC.dictHaveRoom.ContainsKey(rRoom.eRoomKey)) GC.dictHaveRoom[rRoom.eRoomKey]++;
                else GC.dictHaveRoom.Add(rRoom.eRoomKey, 1);
            }
            else
            {
                MWRoom = scRoom;
            }

            if (rRoom.eRoomType == CALMENO.RoomType.eTrap)
            {
                nTrapCount++;
                listTrap.Add(scRoom);
            }

            if(listArea[i].eRoomID == CALMENO.RoomKey.eWorldSeedling)
            {
                bHaveWorldSeedling = true;
            }
        }

        // The altar range is 1 plus four relic values. For example, a range of 2 around an altar
        // at (3,3) adds the rooms with x and y from 1 to 5. The altar itself is entered first, and
        // only areas with a room are checked.
        if (eAltarKey > -1)
        {
            #region 인접 제단 체크
            GC.listAdjacentAlter.Add(eAltarKey);
            int nAlterRange = 1 + GC.GetRelicValue01ToInt(CALMENO.RelicKey.eAltarRangeInc) + GC.GetRelicValue01ToInt(CALMENO.RelicKey.eBrokenHolyGrail) +
                GC.GetRelicValue01ToInt(CALMENO.RelicKey.eRestoreHolyGrail) + GC.GetRelicValue01ToInt(CALMENO.RelicKey.eBlackHolyGrail); // 공유 범위 실질적 계산식 OP

            CALMENO.PlayerAreaData altarAreaData = GC.GetPlayerAreaData(eAltarKey);
            int altarX = altarAreaData.nGridX;
            int altarY = altarAreaData.nGridY;
            
            List<long> keys = new List<long>(dictRoom.Keys);
            CALMENO.PlayerAreaData targetAreaData;

           
            int diffX = 0;
            int diffY = 0;
            for (int i = 0; i < keys.Count; i++)
            {
                if (GC.listAdjacentAlter.Contains(keys[i])) continue; // 예외처리
                targetAreaData = GC.GetPlayerAreaData(keys[i]);
                diffX = Mathf.Abs(altarX - targetAreaData.nGridX);
                diffY = Mathf.Abs(altarY - targetAreaData.nGridY);

                if (diffX <= nAlterRange && diffY <= nAlterRange)
                {
                    GC.listAdjacentAlter.Add(keys[i]);
                }
            }
            #endregion
        }

        // 함정 수 패치
        if (GC.GetLog(CALMENO.LogKey.eBuildTrapCnt) < nTrapCount) GC.SetLog(CALMENO.LogKey.eBuildTrapCnt, nTrapCount);

        // 생존 실패 -> 함정 수 0
        if (nTrapCount > 0)
        {
            // Having any trap marks the no-trap survival quest as failed.
            GC.SetQuestFail(CALMENO.QuestType.eSurvivalNoTrap);
        }

        // 건설 완료 퀘스트 나오기도 전에 완료 처리
        GC.CompleteQuest(CALMENO.QuestType.eBuildTrap);
        GC.RefreshBattleArea();

        listPortal.Clear();                                         //* OP 포탈 리스트 리셋

        // Adjacent room counts are worked out only after the loop above has filled dictRoom.
        foreach (var room in dictRoom)
        {
            room.Value.CalcAdjacentRoomCount();
        }

        RefreshBatchMonster();                                      //* 일괄 적용

        GC.RefreshGlobalBonus();                                    //* 전역 보너스 일괄 갱신
       
        GC.uSoul = GC.uSoul;                                        //* 저장 공간을 위한 값 갱신
    }
    /// <summary> 던전 배치 갱신</summary>
    public void RefreshDungeon(bool bRefreshArea = false)
    {

        // Passing true forces a full rebuild through RefreshArea. Otherwise the current flag
        // decides.
        bSetArea = bRefreshArea ? false : bSetArea;

        bHaveWorldSeedling = false;

        if (!bSetArea)                          //* 지역이 배치되지 않았다면
        {
            RefreshArea();                      //* 지역 배치 함수
        }
        else                                    //* 아니면
        {
            RefreshRoom();                      //* 방 배치 함수
        }
    }
    /// <summary>
    /// Returns the rooms next to an area using the adjacency built in RefreshArea. An unknown uID
    /// gives an empty list, and neighbours without a room or with a null room are skipped.
    /// </summary>
    public List<Room> GetAdjacentRoom(long uID)
    {
        List<Room> listData = new List<Room>();
        if (!GC.dictAdjacentArea.ContainsKey(uID)) return listData;
        Room room = null;
        for (int i = 0; i < GC.dictAdjacentArea[uID].Count; i++)
        {
            if (!dictRoom.ContainsKey(GC.dictAdjacentArea[uID][i])) continue;
            room = GetRoom(GC.dictAdjacentArea[uID][i]);
            if (room == null) continue;
            listData.Add(room);
        }

        return listData;
    }
    /// <summary>
    /// Unlike GetAdjacentRoom, this adds every neighbour's room key, eNone included.
    /// </summary>
    public List<CALMENO.RoomKey> GetAdjacentRoomKey( long uID)
    {
        List<CALMENO.RoomKey> listData = new List<CALMENO.RoomKey>();
        if (!GC.dictAdjacentArea.ContainsKey(uID)) return listData;
        for(int i=0; i < GC.dictAdjacentArea[uID].Count; i++)
        {
            listData.Add(GC.GetPlayerAreaData(GC.dictAdjacentArea[uID][i]).eRoomID);
        }
        
        return listData;
    }
    /// <summary> 지역 중앙 딕셔너리 추가 함수 </summary>
    /// <param name="vCenter"> 중앙 값 </param>
    /// <param name="scArea"> Area 인스턴스 값 </param>
    public void AddAreaCenter(Vector2 vCenter, Area scArea)
    {
        // The first area registered for a centre point keeps it. Later calls with the same point
        // are ignored.
        if (dictAreaByCenter.ContainsKey(vCenter)) { return; } //* 키값이 존재하면 생성안함
        obj.dictAreaByCenter.Add(vCenter, scArea);                   //* 지역 중앙 추가
    }
    /// <summary> 지역 입구 딕셔너리 추가 함수 </summary>
    /// <param name="AreaUID"> 지역 식별 값 </param>
    /// <param name="vInout"> 입구 값 </param>
    public void AddAreaInout(long AreaUID, Vector2 vInout) // [Move To pageDefence]
    {
        List<long> listData;
        // Groups area UIDs by the entrance point they share.
        if (dictAreaByInout.ContainsKey(vInout)) //* 딕셔너리가 존재하면 
        {
            listData = dictAreaByInout[vInout];
            listData.Add(AreaUID);                           //* 리스트에 모듈 식별자 추가
            dictAreaByInout[vInout] = listData;              //* 값 대체
        }
        else
        {
            listData = new List<long>();                     //* 리스트 인스턴스 생성
            listData.Add(AreaUID);                           //* 리스트에 식별자 추가
            dictAreaByInout.Add(vInout, listData);           //* 딕셔너리에 추가
        }

        // 시작 장소 지정
        // YY축이 입구가 되는 지점

        CALMENO.PlayerAreaData data = GC.GetPlayerAreaData(AreaUID);
        // Only areas in column 0 set start positions: row 0 feeds the middle rail, nNowMaxDungeonY
        // the top rail and nNowMinDungeonY the bottom rail. Each rail keeps the entrance with the
        // largest x. Vector2.zero counts as unset, so entrances at (1,0) and (3,0) leave (3,0).
        if(data.nGridX == 0)
        {
            if(data.nGridY == 0)
            {
                if(dictStartPos[trYM] == Vector2.zero || dictStartPos[trYM].x < vInout.x)
                {
                    dictStartPos[trYM] = vInout;
                }
            }
            else if(dictStartPos.ContainsKey(trYT) && data.nGridY == GC.nNowMaxDungeonY)
            {
                if (dictStartPos[trYT] == Vector2.zero || dictStartPos[trYT].x < vInout.x)
                {
                    dictStartPos[trYT] = vInout;
                }
            }
            else if (dictStartPos.ContainsKey(trYB) && data.nGridY == GC.nNowMinDungeonY)
            {
                if (dictStartPos[trYB] == Vector2.zero || dictStartPos[trYB].x < vInout.x)
                {
                    dictStartPos[trYB] = vInout;
                }
            }
        }
    }
    #endregion
    #region Resource Function

    public void AddGold(long _nGold)
    {
        // The wet purse relic scales gold, and the cast truncates. For example, 100 gold with a
        // value of 0.5 gives 150.
        GC.nGold += (long)(_nGold * (1 + GC.GetRelicValue01(CALMENO.RelicKey.eWetPurse))); // 젖은 지갑

        textGoldText.text = GC.ConvertNumber(GC.nRefGold);

        // The running pulse is stopped first, so the label never plays two pulses at once.
        if (crAddGoldAni != null)
        {
            StopCoroutine(crAddGoldAni);
        }

        // The handle is kept so the next call can stop this pulse.
        crAddGoldAni = ToBigAnimation(textGoldText.rectTransform, 1, 1.1f, 10);

       
        
    }
    /// <summary>
    /// Adds souls, refreshes the top soul display and restarts the label pulse the same way as
    /// AddGold.
    /// </summary>
    public void AddSoul(int _uSoul)
    {
        GC.uSoul += _uSoul;
        RefreshTopSoul();

        if (crAddSoulAni != null)
        {
            StopCoroutine(crAddSoulAni);
        }
        crAddSoulAni = ToBigAnimation(textSoulText.rectTransform, 1, 1.1f, 10);
    }
    public void SaveData()
    {
        SaveManager.PlayerDataSave();
    }

    #endregion
}
