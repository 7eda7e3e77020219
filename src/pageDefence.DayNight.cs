using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using CALMENO;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 방어 전투 페이지 클래스입니다.
/// </summary>
public partial class pageDefence : UIMgr
{
    #region 기본 함수
    /// <summary>
    /// 낮 상태를 설정합니다.
    /// </summary>
    /// <param name="bBattle">전투 여부</param>
	void SetDay(bool bBattle = false)
	{
        // 메인 페이지일때까지
        while (!isFocusedMain)
        {
            // 모든 UI를 닫는다.
            RemoveTop();
        }

        // ## 공용 ##
        // 게임 속도 버튼 표시
        goGameSpeed.SetActive(true);
        // 시작 전 UI 숨기기
        goUIStartGame.SetActive(false);
        // 마왕 UI 표시
        goTopbarMWTitle.SetActive(true);
        // 공격력 텍스트 표시
        AttachTxt.gameObject.SetActive(true);
        AlertBox.gameObject.SetActive(false);
        BossAlertBox.gameObject.SetActive(false);

        // 획득 유물 표시 숨기기
        itemGetRelic.gameObject.SetActive(false);
        // 버프 설명 숨기기
        itemBuffDesc.gameObject.SetActive(false);
        goMonsterSpecialLoading.SetActive(false);
        goRoomSpecialLoading.SetActive(false);
        goShowCardBG.SetActive(false);

        // 버프 표시 숨기기
        for (int i=0; i<listMWBuff.Count; i++)
        {
            listMWBuff[i].gameObject.SetActive(false);
        }

        // 전투 속도 초기화
        fBattleSpeed = 1f;

        // 밤 상태 초기화
        bEnterNight = false;

        // 기존 마왕 숨기기
        if (MWUnit!=null)
        {
            // Hidden here because the loop below skips units marked as the demon lord.
            MWUnit.gameObject.SetActive(false);
            MWRoom.listMonster.Clear();
        }

        // 기존 유닛 제거
        for(int i=0; i<listAllUnit.Count; i++)
        {
            // 마왕이 아니라면
            if(listAllUnit[i].isMW==false)
            {
                // 유닛 제거
                listAllUnit[i].gameObject.SetActive(false);
            }
        }

        // 대기 중인 포로 제거
        listTempPrisoner.Clear();
        // 유닛 리스트 및 몬스터, 용사 리스트 초기화
        listAllUnit.Clear();
        // Cleared only after the loop above has hidden every other unit; clearing first would
        // leave them on screen.
        listAllMonster.Clear();
        listAllHero.Clear();

        // 감옥이 가득차 있는지 여부 (최대 수용인원 - 포로 수의 결과가 0 이하면 가득참)
        bFullPrison = (GC.nDungeonPrisoner - GC.GetPlayerPrisonerList().Count <= 0);

        // 마왕 참조 제거
        MWUnit = null;
        // 마왕이 입은 피해 초기화
        uHitMW = 0;

        // ## 던전 정보창 날짜 ##
        // 날짜 갱신
        GC.nDay = GC.nDay;
        // 상단바 날짜 텍스트 갱신
        textTopDungeonInfoDays.text = textDay.text = "D+" + GC.nDay.ToString("N0");

        // 악명 임시 변수 설정
        nTempNotoriety = GC.nNotoriety;

        // 최대 용사 생성 수 설정
        nMaxHeroCreate = 100;

        // 악명 증가 배율 적용
        nTempNotoriety = Mathf.CeilToInt(nTempNotoriety * (float)GC.fBonusNotoriety);
        // 생성되는 용사 증감 배율
        nMaxHeroCreate = 
            Mathf.CeilToInt(nMaxHeroCreate * 
                            (float)GC.fBonusNotoriety * 
                            (1f + GC.GetWorldValue(WorldKey.eManyBattleHero)) * 
                            (1f - GC.GetWorldValue(WorldKey.eLittleBattleHero)));

        // 생성된 용사를 0으로 초기화
        nCreateHeroListIdx = 0;

        // 전투 중 획득한 보상 데이터 초기화
        // 골드량
        nBattleGold = 0;
        // 영혼량
        uBattleSoul = 0;
        // 처치 몬스터 리스트 초기화
        listKill.Clear();
        // 죽은 몬스터 리스트 초기화
        listDeadMonster.Clear();
        // 몬스터를 전멸시키고 클리어했는지 여부 초기화
        bClearHero = false;

        // 버프 제거 타임
        fBuffTimer = 0f;

        // 여신 필드 숨김
        txtGoddess.text = string.Empty;

        // 마왕 방에 들어간 적 있는 지 여부 초기화
        bMWRoomEnter = false;

        // 이번 전투에서 마나가 변경됐는지 여부 초기화
        bManaChanged = false;

        // 자동 공격이 적용된지 여부 초기화
        bAutoAtk = false;

        // 전투상황인 경우(전투 패널 표시용)
        if (bBattle == true)
        {
            // The goddess panel refreshes only in battle, but the dungeon refreshes every time.
            RefreshGoddess();
        }
        RefreshDungeon();

        // 마나 재생 코루틴이 있다면 종료
        if (crRechargeMana != null)
        {
            // Stopping the old loop first keeps two loops from both adding mana. A day set up
            // without battle starts no new loop, so regen stays stopped.
            StopCoroutine(crRechargeMana);
        }

        // 전투 정보라면
        if (bBattle == true)
        {
            SetBattle();

            // 던전 방문 시 얻는 버프 표시
            RefreshDungeonVisitBuff();

            // 마왕 자동 공격 동기화
            bMWAutoAtk = GC.option.isAutoMWAtk;

            // 코루틴으로 마나 재생 시작
            crRechargeMana = StartCoroutine(RechargeMana());

            // 보스 방이라면
            if (eBattleKind == TaskKey.eBossBattle)
            {
                // 보스 처치했다고 여긴다.
                GC.current.bBossKill = true;
            }

            // 전투 배속 불러오기
            fBattleSpeed = PlayerPrefs.GetFloat("BattleSpeed", 1f);
            // A stored speed of 0 falls back to 1. If the loaded speed is not in listAttackSpd,
            // IndexOf leaves nAttackSpdIdx at -1.
            if(fBattleSpeed == 0)
            {
                fBattleSpeed = 1f;
            }

            // 공격 속도 배율 인덱스
            nAttackSpdIdx = listAttackSpd.IndexOf(fBattleSpeed);

            // 유물 보유 시 전투 시작 전 마왕 체력 회복
            if (GC.CheckRelic(RelicKey.eGrindingLamp))
            {
                // In a boss battle both heals can apply, one after the other.
                GC.HealMawangByRate(GC.GetRelicValue01(RelicKey.eGrindingLamp));
            }
            // 보스 전투이고 유물 보유 시 마왕 체력 회복
            if (eBattleKind.Equals(TaskKey.eBossBattle) && GC.CheckRelic(RelicKey.eUnknowRelic15))
            {
                GC.HealMawangByRate(GC.GetRelicValue01(RelicKey.eUnknowRelic15));
            }

            // 첫 파워 액션 생성
            OnReadyPower(BData.GetMawang(GC.current.eMawang).listPower[0]);

            // 전투 패널 표시
            StartCoroutine(ShowBattlePanel(true));

            // 파워 정보 갱신
            RefreshPower();
            RefreshPowerAuto(GC.eLastPower);

            // 마나 증가
            GC.fMana += (int)GC.nStartManaInc;
            // The cast drops any fractional part of the start bonus.
            RefreshMana();

            // 전투 시작시 몬스터 초기 효과 연출
            RefreshMonsterStartBuff();

            // 선택했다면 몬스터 시작 시 미혹, 과체중, 배신, 저주, 공포 부여
            List<Unit> listMon = listAllMonster;
            // listMon is the same list object as listAllMonster, not a copy. That list was cleared
            // above, so these buffs reach only monsters present after SetBattle and the calls that
            // follow it. Each positive goddess value becomes the stack count of its debuff.
            int nConfuse = GC.GetGoddessValue01ToInt(GoddessType.eGoddessConfuse);
            int nOverweight = GC.GetGoddessValue01ToInt(GoddessType.eGoddessMonOverweight);
            int nBetray = GC.GetGoddessValue01ToInt(GoddessType.eGoddessMonBetray);
            int nCurse = GC.GetGoddessValue01ToInt(GoddessType.eGoddessMonCurse);
            int nFear = GC.GetGoddessValue01ToInt(GoddessType.eGoddessMonFear);
            // 다섯 개 여신 능력 합이 0보다 큰 경우에만
            if (nConfuse + nOverweight + nBetray + nCurse + nFear > 0)
            {
                for (int i = 0; i < listMon.Count; i++)
                {
                    if (nConfuse > 0) { listMon[i].AddBuff(BuffKey.eConfuse, nConfuse, true); }
                    if (nOverweight > 0) { listMon[i].AddBuff(BuffKey.eOverweight, nOverweight, true); }
                    if (nBetray > 0) { listMon[i].AddBuff(BuffKey.eBetray, nBetray, true); }
                    if (nCurse > 0) { listMon[i].AddBuff(BuffKey.eCurse, nCurse, true); }
                    if (nFear > 0) { listMon[i].AddBuff(BuffKey.eFear, nFear, true); }
                }
            }
        }
        // Runs for both day and battle setup.
        toggleAutoAtkStateChange();

        // Cleared last, after all setup above.
        bGameOver = false;
	}

	/// <summary>
	/// 마나 재생 코루틴입니다.
	/// </summary>
	/// <returns>코루틴</returns>
	IEnumerator RechargeMana()
	{
        // 시간 누계
        float fTime = 0f;
        // 초당 마력 재생량 배율 적용
        float fRegenMana = 1f * GC.fManaRegenBonus;

		// This loop never ends by itself; StopCoroutine in SetDay is what stops it. The regen
		// amount is read once when the loop starts, so bonus changes during a battle take effect
		// from the next battle.
		while (true)
		{
            // While another UI covers the main page no time accumulates, so mana does not
            // regenerate behind menus.
            if (isFocusedMain == false)
            {
                yield return null;
                continue;
            }

            fTime += Time.deltaTime * GC.fRechargeManaSpd;

            // 1초마다
            if (fTime >= 1f)
            {
                GC.fMana += fRegenMana;
                // Subtracting one instead of zeroing carries the remainder, so 1.3 seconds leaves
                // 0.3 toward the next tick. Only one tick is paid per frame, so a long frame that
                // pushes the total past 2 pays the extra on later frames.
                fTime--;
            }
			yield return null;
		}
	}

    /// <summary>
    /// 밤 상태로 전환합니다.
    /// </summary>
    public void SetNight()
    {
        // 세계수의 새싹이 있고 아직 이번 진입이 기록되지 않았다면 전투 수 +1
        if (!bEnterWorldTreeSeed && bHaveWorldSeedling)
        {
            // The flag stops later calls from counting again while it stays set.
            GC.AddInt(ValueKey.eEnterWorldTreeSeeding, 1);
            bEnterWorldTreeSeed = true;
        }

        // 전투 보상 랜덤 시드 설정
        GC.SetRandomSeed(RandomKey.eBattleReward);

        // 진행하던 밤 상태로 전환하는 코루틴이 있다면 종료
        if (crSetNight != null)
            StopCoroutine(crSetNight);


        // ## 기존 화면 배경 지우기 ##
        AttachTxt.gameObject.SetActive(false);
        GoVictory.SetActive(false);
        // 전투 버프 연출 숨기기
        for (int i=0; i<listBuffText.Count; i++)
        {
            listBuffText[i].gameObject.SetActive(false);
        }
        // 전투 연출 숨기기
        for (int i=0; i<listBattleText.Count; i++)
        {
            listBattleText[i].gameObject.SetActive(false);
        }

        // 밤 상태로 전환
        bEnterNight = true;

        // 유물 보유 시 전투 종료 후 마왕 체력 회복
        if (GC.CheckRelic(RelicKey.eFancyBed))
        {
            GC.HealMawangByRate(GC.GetRelicValue01(RelicKey.eFancyBed));
        }
        // 유물 보유 시 남은 마력에 비례해 마왕 체력 회복
        if (GC.CheckRelic(RelicKey.eHealBattleEndByMana))
        {
            // Must run before the mana reset below, or this heal would always see an empty pool.
            // The pool is floored before scaling: 12.8 mana with a relic value of 0.01 passes
            // 0.12.
            GC.HealMawangByRate(Mathf.FloorToInt(GC.fMana) * GC.GetRelicValue01(RelicKey.eHealBattleEndByMana));
        }

        // 마나 유지 유물이 없다면
        if (!GC.CheckRelic(RelicKey.eKeepMana))
        {
            // 현재 마력 초기화
            GC.fMana = 0;
        }

        // 죽은 몬스터를 유닛 목록에 되돌린다.
        for (int i=0; i<listDeadMonster.Count; i++)
        {
            // 맵에 없다면
            if (!listAllUnit.Contains(listDeadMonster[i]))
            {
                // 사망상태로 만들고
                listDeadMonster[i].eState = Unit.State.eDead;
                // 유닛 목록에 넣는다.
                listAllUnit.Add(listDeadMonster[i]);
            }
        }

        // 이번 전투에서 죽은 몬스터가 없다면 기록
        if (listDeadMonster.Count == 0)
        {
            // Counts consecutive battles without a monster death; any death resets the streak to
            // zero.
            GC.AddLog(LogKey.eMonNoDieAlive);
        }
        else
        {
            GC.SetLog(LogKey.eMonNoDieAlive, 0);
        }

        // ## 이번 전투 경험치 계산 ##
		// 특수 용사는 2, 그 외는 1
		nBattleExp = 0;
        // 8 normal kills and 1 special give 10; with a difficulty value of 0.2 and fHeroBonus 1.5
        // that rounds to 12, and with a unit bonus of 0.5 unit exp is (int)(12 × 5.5) = 66.
        for (int i=0; i<listKill.Count; i++)
        {
            nBattleExp += (BData.GetUnit(listKill[i].sID).eUnitType == UnitType.eHeroSpecial) ? 2 : 1;
        }

		// 던전 난이도에 따른 경험치 감소율 계수(난이도가 13단계 이상이 될 경우) 
		nBattleExp = Mathf.RoundToInt((nBattleExp * (1f - GC.GetDifficultValue(13))) * (float)fHeroBonus);

        // 위 경험치에서 유닛 경험치 계산
        nBattleUnitExp = (int)((nBattleExp * (5f + GC.fBattleUnitExpBonus)));

        // Re-encrypts both obscured values under fresh keys once they are final; the values stay
        // the same.
        nBattleExp.RandomizeCryptoKey();
        nBattleUnitExp.RandomizeCryptoKey();

        if ((float)fHeroKillScore > 0)
        {
            // Scores are scaled by the hero bonus and rounded up, so 3 with a bonus of 1.5 records
            // 5. Only positive scores are written.
            GC.AddLong(ValueKey.eNormalHeroKill, Mathf.CeilToInt((float)fHeroKillScore * (float)fHeroBonus));
        }
        if ((float)fEliteKillScore > 0)
        {
            GC.AddLong(ValueKey.eEliteHeroKill, Mathf.CeilToInt((float)fEliteKillScore * (float)fHeroBonus));
        }
        if ((float)fBossKillScore > 0)
        {
            GC.AddLong(ValueKey.eBossBattle, Mathf.CeilToInt((float)fBossKillScore * (float)fHeroBonus));
        }

        // 유닛이 하나뿐이라면 기록, 아니면 초기화
        if (listAllUnit.Count == 1)
        {
            // Dead monsters were put back into listAllUnit above, so they count toward this total.
            GC.AddLog(LogKey.eMonNoBatchDays);
        }
        else
        {
            GC.SetLog(LogKey.eMonNoBatchDays, 0);
        }

        // ## 죽은 몬스터 리스트 초기화 ##
        listDeadMonster.Clear();

        // 배치 몬스터 갱신
        RefreshBatchMonster();

        // 플레이어가 기록한 모든 Area로
        List<long> keys = new List<long>(dictArea.Keys);
        // Iterates a copy of the keys so the loop does not depend on dictArea staying unchanged
        // while areas are updated. Each night lowers every area's disuse count by one.
        for (int i = 0; i < keys.Count; i++)
        {
            // 방의 비활성화 일자 감소 (비활성화 됐던 몬스터가 해금됨)
            GC.SetAreaDisuseTimes(keys[i], GC.GetPlayerAreaData(keys[i]).nDisuseTimes - 1);
        }

        // Rebuilt each night so rewards from the previous battle do not carry over.
        GC.listBattleReward.Clear();

        // A zero-gold world wins over a double-gold world when both are set.
        if (GC.CheckPlayerWorld(WorldKey.eZeroBattleGold))
        {
            nBattleGold = 0;
        }
        else if (GC.CheckPlayerWorld(WorldKey.eDoubleBattleGold))
        {
            nBattleGold *= 2;
        }

        // 전투 보상 영혼 보너스 적용
        uBattleSoul += (long)(uBattleSoul * GC.fSoulBonus);
        // 전투 보상 골드
        if(nBattleGold > 0)
        {
            // Applied after the world doubling, so 50 gold doubled with a book value of 0.2
            // becomes 120; the cast drops fractions.
            nBattleGold = (int)(nBattleGold * ((GC.isBookRead(BookKey.eDistriRevolution)?GC.GetBookReadValue(BookKey.eDistriRevolution):0) + 1));
            GC.listBattleReward.Add(ItemType.eGold);
        }
        // 전투 보상 영혼
        if (uBattleSoul > 0)
        {
            // uBattleSoul already includes the truncated soul bonus: 100 soul with 0.25 gives 125.
            // The harvest total is added before the egg check, so this battle's soul counts toward
            // the threshold, and the total is not reduced when the egg changes.
            GC.listBattleReward.Add(ItemType.eSoul);
            // 누적 영혼량이 용의 알 유물 수치 이상이라면
            GC.AddLong(ValueKey.eHarvestSoul, uBattleSoul);
            if (GC.CheckRelic(RelicKey.eFallenDragonEgg) && 
                GC.GetLong(ValueKey.eHarvestSoul) >= GC.GetRelicValue01ToInt(RelicKey.eFallenDragonEgg))
            {
                // 타락한 용 유물로 교체한다.
                GC.OnChangeRelic(RelicKey.eFallenDragonEgg, RelicKey.eFallenDragon);
            }
        }


        // 유전자 유물 진화
        if (GC.CheckRelic(RelicKey.eIncompleteGene) && GC.GetLong(ValueKey.eKillHeroForGene) >= 1000)
        {
            // The two gene steps run in order in the same night, so 4200 kills upgrade twice: 3200
            // left after the first, 200 after the second.
            GC.OnChangeRelic(RelicKey.eIncompleteGene, RelicKey.eUpgradeGene);
            GC.SetLong(ValueKey.eKillHeroForGene, GC.GetLong(ValueKey.eKillHeroForGene) - 1000);
        }
        if (GC.CheckRelic(RelicKey.eUpgradeGene) && GC.GetLong(ValueKey.eKillHeroForGene) >= 3000)
        {
            GC.OnChangeRelic(RelicKey.eUpgradeGene, RelicKey.eCompleteGene);
            GC.SetLong(ValueKey.eKillHeroForGene, GC.GetLong(ValueKey.eKillHeroForGene) - 3000);
        }
        // 금욕의 인장 처치 수에 따른 증표 획득
        if (GC.CheckRelic(RelicKey.eAsceticMark) && !GC.CheckRelic(RelicKey.eAsceticToken1) &&
            GC.GetLong(ValueKey.eKillHeroByMW) >= 100)
        {
            // The token checks run in order on one counter, so 400 kills with no tokens grant
            // token 1 (300 left) and token 2 (50 left) in the same night.
            GC.AddRelic(RelicKey.eAsceticToken1);
            GC.SetLong(ValueKey.eKillHeroByMW, GC.GetLong(ValueKey.eKillHeroByMW) - 100);
        }
        if (GC.CheckRelic(RelicKey.eAsceticMark) && !GC.CheckRelic(RelicKey.eAsceticToken2) &&
            GC.GetLong(ValueKey.eKillHeroByMW) >= 250)
        {
            GC.AddRelic(RelicKey.eAsceticToken2);
            GC.SetLong(ValueKey.eKillHeroByMW, GC.GetLong(ValueKey.eKillHeroByMW) - 250);
        }
        if (GC.CheckRelic(RelicKey.eAsceticMark) && !GC.CheckRelic(RelicKey.eAsceticToken3) &&
            GC.GetLong(ValueKey.eKillHeroByMW) >= 500)
        {
            GC.AddRelic(RelicKey.eAsceticToken3);
            GC.SetLong(ValueKey.eKillHeroByMW, GC.GetLong(ValueKey.eKillHeroByMW) - 500);
        }
        if (GC.CheckRelic(RelicKey.eAsceticMark) && !GC.CheckRelic(RelicKey.eAsceticToken4) &&
            GC.GetLong(ValueKey.eKillHeroByMW) >= 1000)
        {
            // Token 4 removes the mark and zeroes the counter, which turns off all four checks
            // from then on.
            GC.AddRelic(RelicKey.eAsceticToken4);
            GC.RemoveRelic(RelicKey.eAsceticMark);
            GC.SetLong(ValueKey.eKillHeroByMW, 0);
        }
        // 그림자 인장의 취약 상태 용사 처치 누계
        if (GC.CheckRelic(RelicKey.eShadowMark) && GC.GetLong(ValueKey.eKillStateVulnerableHero) >= 1000)
        {
            // The kill counter is not reduced when the mark upgrades.
            GC.OnChangeRelic(RelicKey.eShadowMark, RelicKey.eShiningShadowMark);
        }

        // 세계수의 새싹 전투 100회 진행 체크
        if (GC.GetInt(ValueKey.eEnterWorldTreeSeeding) >= 100)
        {
            // Only the first seedling found becomes a world tree, because of the break below.
            List<PlayerAreaData> list = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
            for (int i = 0; i < list.Count; i++)
            {
                // 세계수의 새싹이 있는 곳 찾기
                if (list[i].eRoomID == RoomKey.eWorldSeedling)
                {
                    list[i].eRoomID = RoomKey.eWorldTree;
                    GC.AddItemLog(ItemType.eRoom, RoomKey.eWorldTree);
                    SetMessageBox(ItemType.eRoom, BData.GetRoom(RoomKey.eWorldTree).strName, "get");
                    RefreshDungeon();
                    break;
                }
            }
        }

        // 전투 보상
        GC.listBattleReward.Add(ItemType.eBattleReward);
		// 정예 전투
		if (eBattleKind.Equals(TaskKey.eSpecialBattle))
		{
            // The difficulty 19 value works as a chance to withhold the relic: a roll at or below
            // it gives none. Without that difficulty the relic always drops, and the black box
            // roll can only add a second one. nSpecialBattle counts the battle either way.
            if (!GC.CheckDifficult(19) || GC.GetRandom() > GC.GetDifficultValue(19))
            {
                GC.listBattleReward.Add(ItemType.eRelicOne);
                // 블랙박스 유물 보유 시 확률로 유물 보상을 한 번 더 드랍한다.
                if(GC.CheckRelic(RelicKey.eBlackBox) && GC.GetRandom() < GC.GetRelicValue01(RelicKey.eBlackBox))
                {
                    GC.listBattleReward.Add(ItemType.eRelicOne);
                }
            }
			GC.nSpecialBattle++;
		}
		// 보스 방
		else if (eBattleKind.Equals(TaskKey.eBossBattle))
		{
			GC.listBattleReward.Add(ItemType.eRareRelics);
			GC.nBossBattle++;
		}
        // 일반 전투
        else if (eBattleKind.Equals(TaskKey.eGeneralBattle))
        {
            GC.nGeneralBattle++;
        }

        // 한방딜 기록
        if(GC.GetLog(LogKey.eOneAtkDamage) < GC.fHighestDmg)
        {
            // The comparison uses the unrounded damage, while the log stores it rounded to a whole
            // number.
            GC.SetLog(LogKey.eOneAtkDamage, Mathf.RoundToInt(GC.fHighestDmg));
        }

        GC.CompleteQuest(QuestType.eMaxDebuffCount);
        GC.CompleteQuest(QuestType.eHighestDamage);
        // Attempted only while the quest has not passed its first step.
        if (GC.GetPlayerQuestCompleteStep(QuestType.eOneMonsterAccRage) == 0)
        {
            GC.CompleteQuest(QuestType.eOneMonsterAccRage);
        }

        // 전투 결과 초기화
        InitBattleResult();

        // 모두 접근 가능
        btnTopBarActionCard.interactable = true;
        btnTopBarDungeon.interactable = true;
        AlertBox.gameObject.SetActive(false);

        // 마왕 방에 들어가지 않았다면
        if (!bMWRoomEnter)
        {
            // '완벽한 경비' 퀘스트 단계 완료 처리
            if (GC.PossibleQuest(QuestType.ePerfectGame))
            {
                // The no-entry log grows only while the quest is possible, but completion is
                // attempted either way.
                GC.AddLog(LogKey.eNoMWRoomEnter);
            }
            GC.CompleteQuest(QuestType.ePerfectGame);
        }
    }

    #endregion

    #region 던전 관련
    /// <summary>
    /// 연결된 다른 부분의 Area를 가져옴
    /// </summary>
    /// <param name="uAreaIdx">현재 Area 인덱스</param>
    /// <param name="vNowPosi">연결 지점 좌표</param>
    /// <returns></returns>
    public Area GetNextArea(long uAreaIdx, Vector2 vNowPosi)
    {
        Area area = null;

        // Every UID listed for a point must be a key of dictArea, or the lookup throws. The first
        // area at the point other than the current one is returned, or null if there is none.
        if (dictAreaByInout.ContainsKey(vNowPosi))
        {
            List<long> listUID = dictAreaByInout[vNowPosi];
            for (int i = 0; i < listUID.Count; i++)
            {
                if (listUID[i] != uAreaIdx)
                {
                    area = dictArea[listUID[i]];
                    break;
                }
            }
        }

        return area;
    }
    /// <summary>
    /// 해당 좌표에 있는 Area 가져옴
    /// </summary>
    /// <param name="vCenter">중심 좌표</param>
    /// <returns></returns>
    public Area GetAreaByCenter(Vector2 vCenter)
    {
        if (dictAreaByCenter.ContainsKey(vCenter))
        {
            return dictAreaByCenter[vCenter];
        }
        return null;
    }


    #endregion

    #region 전투 관련
    /// <summary>
	/// 용사 생성 함수.
	/// </summary>
	/// <param name="_sHeroID">용사 키값</param>
	void CreateHero(short _sHeroID)
    {
        // The boss checks read nCreateHeroListIdx before the increment at the end, so the first
        // hero is index 0 and difficulty 15 makes the second hero a boss as well.
        short revHeroID = _sHeroID;
        GC.AddItemLog(ItemType.eHero, revHeroID);
        // 보스인지 확인
        bool bBoss = (nCreateHeroListIdx == nBossIndex);

        // 난이도 15단계 이상이면 두 번째 용사도 보스로 만든다.
        if (GC.CheckDifficult(15) && nCreateHeroListIdx == 1)
        {
            bBoss = true;
        }

        GameObject gNewHero = (GameObject)Instantiate(ResourceMgr.GetEtcPrefab(HeroPrefabName));
        gNewHero.transform.SetParent(HeroGrp);

        // 용사 생성 후 위치 초기화
        gNewHero.transform.localPosition = Vector2.zero;
        // 새로 만들어진 용사의 구조체를 얻어와서 각종 값 대입 시작
        gNewHero.transform.localScale = Vector2.one;
        gNewHero.transform.GetComponent<Hero>().name = HeroTag;

        // 보스 알림 표시
        if (bBoss)
        {
            BossAlertBox.InitAlert(BData.GetStrings("UI0062"), string.Empty, false);
        }

        Unit hero = gNewHero.transform.GetComponent<Hero>();
        // Must run before the goddess, card and visit buffs below so that they apply to a set-up
        // unit.
        hero.SetUnit(revHeroID,
                    0,
                    BData.GetUnit(revHeroID).byGrade,
                    null,
                    -1,
                    false,
                    bBoss);

        // 여신 능력 대입
        AddGoddessToHero(hero);
        // 용사 강화 카드 적용
        SetHeroUpgradeCard(hero);

        // 던전 필드 방문 용사 버프
        hero.AddBuff(dictDungeonVisitBuff);

        // 용사 생성 시 디버프 부여
        if (GC.nHeroFearOnEnter > 0) { hero.AddBuff(BuffKey.eFear, GC.nHeroFearOnEnter); }
        if (GC.nHeroWeakOnEnter > 0) { hero.AddBuff(BuffKey.eWeak, GC.nHeroWeakOnEnter); }
        if (GC.nHeroDazeOnEnter > 0) { hero.AddBuff(BuffKey.eDaze, GC.nHeroDazeOnEnter); }

        // 용사 생성 시 지속 피해 디버프 부여
        if (GC.nHeroPoisonOnEnter > 0) { hero.AddBuff(BuffKey.ePoison, GC.nHeroPoisonOnEnter); }
        if (GC.nHeroCorruptOnEnter > 0) { hero.AddBuff(BuffKey.eCorrupt, GC.nHeroCorruptOnEnter); }
        if (GC.nHeroVunerableOnEnter > 0) { hero.AddBuff(BuffKey.eVulnerable, GC.nHeroVunerableOnEnter); }

        // 생성된 용사 수 누계
        nCreateHeroListIdx++;
    }

    /// <summary>
    /// 대상에게 지정한 피해를 준다.
    /// </summary>
    /// <param name="pAtk">시전자</param>
    /// <param name="pHit">대미지 입을 대상</param>
    /// <param name="eSkill">스킬</param>
    /// <param name="bArea">범위 피해 여부</param>
    public float CalcGiveNTakeDamage(Unit pAtk, Unit pHit, SkillKey eSkill, bool bArea)
    {
        return pHit.CalcTakeDamage(pAtk.CalcGiveDamage(eSkill, pHit), eSkill, bArea);
    }

    /// <summary>
    /// 스킬 액티브 효과 참조
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="eSkill"></param>
    public void OnActiveSkill(Unit unit, SkillKey eSkill)
    {
        // 죽은 상태라면 액티브하지 못 한다.
        if (unit.isDead)
        {
            // A dead unit returns before UseSkillCharge, so its pending charge is kept. A live
            // unit outside a room still spends the charge, without any effect.
            return;
        }

        // 참조할 수 있는 스킬 데이터 받아오기
        SkillData data = BData.GetSkill(eSkill);

        // 참조할 위치가 있다면
        if (unit.nowArea != null && unit.nowArea.scRoom != null)
        {
            // 타락한 도적 스킬이라면 잃은 체력에 비례해 회복
            if(eSkill.Equals(SkillKey.eFallenThief))
            {
                // Heals in proportion to missing HP before targets are picked: max 1000, current
                // 400 and a value of 0.1 heal 60.
                OnUnitHeal(unit, 
                           (unit.fFixMaxHP - unit.fCurrentHP) * unit.GetSkillValue01(SkillKey.eFallenThief), 
                           unit, 
                           eSkill);
            }

            // 타겟 유닛 리스트 가져오기
            List<Unit> Targets = GetTarget(unit.nowArea.uAreaUID,
                                           unit.isHero,
                                           data.eTarget,
                                           1,
                                           unit,
                                           true);

            // 타겟 유닛 리스트 데이터 만큼 반복
            for (int i = 0; i < Targets.Count; i++)
            {
                // 적 액티브 체력 감소하는 대미지라면
                if(data.fDamage > 0)
                {
                    // Flat damage plus attack factor times attack: 50 + 0.5 × 200 = 150. The buff
                    // below is added to every target whether or not damage or healing applied.
                    Targets[i].SetDamage(data.fDamage + data.fAtkFac * unit.fFixAtk, false, false);
                }
                // 아군 액티브 체력 회복
                if (data.fHeal > 0)
                {
                    OnUnitHeal(Targets[i], data.fHeal + data.fAtkFac * unit.fFixAtk);
                }
                // 발동 효과로 버프 부여
                Targets[i].AddBuff(data.eID, unit);
            }
        }

        // 스킬 사용 대기 중인 수 감소
        unit.UseSkillCharge(eSkill);
    }

    /// <summary>
    /// 버프 액티브 효과 참조
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="eBuff"></param>
    public void OnBuffActive(Unit unit, BuffKey eBuff)
    {
        // 버프를 지닌 유닛이 없음
        if (unit == null)
        {
            // 그냥 넘김
            return;
        }

        long nStack = unit.GetBuffStack(eBuff);

        // 버프의 스택이 없음
        if (nStack <= 0)
        {
            // 그냥 넘김
            return;
        }

        // 중독에 화상 스택 비례 피해 추가 유물 보유 시
        if (GC.CheckRelic(RelicKey.ePoisonWithBurnDmg) && eBuff.Equals(BuffKey.ePoison))
        {
            // Extra stacks raise only this tick's effect; the single stack spent at the end stays
            // the same. Poison 10 with burn 20 and a value of 0.5 acts as 20.
            nStack += Mathf.RoundToInt(GC.GetRelicValue01(RelicKey.ePoisonWithBurnDmg) * unit.GetBuffStack(BuffKey.eBurn));
        }
        // 화상 스택 추가 유물 보유 시
        if (GC.CheckRelic(RelicKey.eCorpsebombWithBurn) && eBuff.Equals(BuffKey.eCorpsebomb))
        {
            nStack += Mathf.RoundToInt(GC.GetRelicValue01(RelicKey.eCorpsebombWithBurn) * unit.GetBuffStack(BuffKey.eBurn));
        }
        // 흡혈 2배 유물 보유 시 흡혈 가중
        if (GC.CheckRelic(RelicKey.eDoubleVamp) && eBuff.Equals(BuffKey.eVamp))
        {
            nStack *= 2;
        }

        // 회복 전 체력
        float fBeforeHP = 0f;
        // 실제 회복량
        float fVamp = 0f;

        // 버프 스택 소모 여부
        bool isConsumeBuff = true;

        // Each activation spends exactly one stack at the end, unless a case turned consumption
        // off or returned early.
        switch (eBuff)
        {
            case BuffKey.eRegen:
                // 회복
                fBeforeHP = unit.fCurrentHP; // 회복 전 현재 체력
                OnUnitHeal(unit, nStack, unit, SkillKey.eNone);
                // Measured as the HP change, so healing past max HP does not feed armor or rage.
                fVamp = unit.fCurrentHP - fBeforeHP; // 변화된 체력만큼 회복

                if (!unit.isHero)
                {
                    // 유물 보유 시 재생 회복량에 비례해 보호막을 얻는다.
                    if (GC.CheckRelic(RelicKey.eRegenToArmor))
                    {
                        unit.AddBuff(BuffKey.eArmor, Mathf.RoundToInt(fVamp * GC.GetRelicValue01(RelicKey.eRegenToArmor)));
                    }
                    // 유물 보유 시 재생 회복량에 비례해 분노를 얻는다.
                    if (GC.CheckRelic(RelicKey.eRegenToRage))
                    {
                        unit.AddBuff(BuffKey.eRage, Mathf.RoundToInt(fVamp * GC.GetRelicValue01(RelicKey.eRegenToRage)));
                    }
                    // 재생 발동 시 확률로 디버프 1개 해제
                    if (GC.fRegenRemoveDebuff > 0 && Random.Range(0f, 1f) < GC.fRegenRemoveDebuff)
                    {
                        // Uses UnityEngine.Random, so these rolls do not follow the seed set
                        // through GC.SetRandomSeed.
                        unit.RemoveRandomDebuff();
                    }
                }

                break;

            case BuffKey.eVamp:
                // 흡혈
                fBeforeHP = unit.fCurrentHP;

                // 마왕이 체력 최대치일 때 흡혈 소모 방지 능력이 있다면
                if (unit.isMW && GC.bMWPreventReduceVampOnFullHP && fBeforeHP >= unit.fFixMaxHP)
                {
                    // A demon lord at full HP keeps the vamp stack instead of spending it.
                    isConsumeBuff = false;
                }

                // 이번 회차 흡혈량
                float _fVamp = nStack;

                // 보호막 전환량 적용
                if (GC.fVampHealToArmor > 0)
                {
                    // The armor share is truncated and taken out of the heal: 30 vamp with 0.3
                    // gives 9 armor and heals 21.
                    long _fArmorVamp = (long)(_fVamp * GC.fVampHealToArmor);
                    _fVamp -= _fArmorVamp;
                    unit.AddBuff(BuffKey.eArmor, _fArmorVamp);
                }

                OnUnitHeal(unit, _fVamp, unit, SkillKey.eNone);
                fVamp = unit.fCurrentHP - fBeforeHP; // 변화된 체력만큼 회복

                // 실제로 체력이 회복됐다면
                if (fVamp > 0)
                {
                    // 마왕 흡혈 시 증오 부여
                    if (unit.isMW && GC.nMWVampAddHate > 0)
                    {
                        // Adds hate to MWUnit; the isMW guard makes that the same unit.
                        MWUnit.AddBuff(BuffKey.eHate, GC.nMWVampAddHate);
                    }

                    // 환생 능력 보유 시 흡혈 회복량만큼 분노를 얻는다.
                    if (unit.isMW && !unit.isHero && GC.CheckMWRebirth(MWRebirthKey.eElizabethVampRage))
                    {
                        unit.AddBuff(BuffKey.eRage, (long)fVamp, true);
                    }
                    // 환생 능력 보유 시 흡혈 회복량에 비례해 보호막을 얻는다.
                    if (unit.isMW && GC.CheckMWRebirth(MWRebirthKey.eElizabethVampArmor))
                    {
                        unit.AddBuff(BuffKey.eArmor, (long)(fVamp * GC.GetMWRebirthValue(MWRebirthKey.eElizabethVampArmor)));
                    }
                }

                if (!unit.isHero)
                {
                    // 최대 체력 초과 흡혈량만큼 재생 부여
                    if (GC.fVampOverHealToRegen > 0 && _fVamp - fVamp > 0)
                    {
                        // Only the part of the heal lost to max HP is converted: 21 intended, 5
                        // healed and a factor of 0.5 give 8 regen.
                        unit.AddBuff(BuffKey.eRegen, (_fVamp - fVamp) * GC.fVampOverHealToRegen);
                    }

                    // 확률로 흡혈 스택 소모 방지
                    if (isConsumeBuff && GC.fPreventReduceVampChance > 0 && Random.Range(0f, 1f) < GC.fPreventReduceVampChance)
                    {
                        // Rolled only while the stack would still be spent.
                        isConsumeBuff = false;
                    }
                }
                break;

            case BuffKey.ePoison:
                // 중독 전용 추가 증/감 계수 적용
                unit.SetDamage(unit.CalcTakeDamage(nStack, SkillKey.eNone) * 
                               (unit.isHero ? GC.fPoisonHeroDamage : GC.fPoisonMonDamage), 
                               false, 
                               false);

                // 중독된 용사에게 부패 부여
                if (GC.CheckRelic(RelicKey.eRafflesia) && unit.isHero)
                {
                    // Adds corruption on every poison tick on a hero.
                    unit.AddBuff(BuffKey.eCorrupt, GC.GetRelicValue01(RelicKey.eRafflesia));
                }

                // 확률로 중독 스택 소모 방지
                if (unit.isHero && GC.fPreventPoisonReduce > 0 && Random.Range(0f, 1f) < GC.fPreventPoisonReduce)
                {
                    isConsumeBuff = false;
                }

                break;

            case BuffKey.eCorpsebomb:
                // 잿더미 폭발은 유닛이 있는 구역이 필요하다.
                if(unit.nowArea == null)
                {
                    // Returns before the stack is spent, so the corpse bomb stack stays while the
                    // unit has no area.
                    return;
                }

                float fDmg = nStack;

                // 잿더미 폭발 효율 증가 적용
                if (unit.isHero && GC.fCorpsebombEfficiency > 0)
                {
                    // Efficiency raises only bombs on heroes: 20 stacks with 0.5 deal 30.
                    fDmg += nStack * GC.fCorpsebombEfficiency;
                }

                // 확률로 인접 유닛에게 잿더미 폭발 피해
                if (unit.isHero && GC.fCorpsebombExpandChanceToNearArea > 0 &&
                    Random.Range(0f, 1f) < GC.fCorpsebombExpandChanceToNearArea)
                {
                    // When this roll succeeds, the spread to adjacent units replaces the two
                    // branches below; neither the rebirth spread nor the room damage applies.
                    List<Unit> adjacentUnits = new List<Unit>();
                    adjacentUnits.AddRange(GetAdjacentUnit(unit.nowArea.uAreaUID, unit.isHero));

                    for (int i = 0; i < adjacentUnits.Count; i++)
                    {
                        // 인접 유닛에게 범위 피해
                        adjacentUnits[i].SetDamage(
                            adjacentUnits[i].CalcTakeDamage(fDmg, SkillKey.eNone, true), 
                            false, 
                            false);
                    }
                }
                // 환생 능력 보유 시 잿더미 폭발의 피해가 구역 전체로 퍼진다.
                else if (GC.CheckMWRebirth(MWRebirthKey.eRebeccaCorpsebombExpand))
                {
                    DealDamageToArea(unit.isHero, unit.nowArea.uAreaUID, (long)fDmg, GC.isBookRead(BookKey.eDeadManCity));
                }
                // 기본은 유닛이 방에 있다면 방의 같은 편에 피해
                else if(unit.nowArea.scRoom != null)
                {
                    // Hits the unit's own side in its room. Without a room nothing is dealt, but
                    // the stack is still spent.
                    unit.nowArea.scRoom.GiveDamageToSide(unit.isHero, (long)fDmg, GC.isBookRead(BookKey.eDeadManCity));
                }
                break;
        }

        // 소모하지 않는 버프는 줄이지 않는다.
        if (!isConsumeBuff)
        {
            // 리턴
            return;
        }

        // 대상에게 버프 소모 1회
        unit.ReduceBuff(eBuff, 1L, true);
    }
    #endregion
}
