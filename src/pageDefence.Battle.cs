using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CALMENO;

public partial class pageDefence : UIMgr
{
    #region 전투
    private static readonly string strStunText = "STUN";
    private static readonly string strMissText = "MISS";
    private static readonly Color clStateText = new Color(1f, 0.92f, 0.016f);
    private static readonly Color clBlockText = new Color(0.6f, 0.6f, 0.6f);

    /// <summary>
    /// Casts a demon-lord power. With no unit given the target is picked by the power's eTarget:
    /// the hero closest to the demon lord for enemy powers, the demon lord for ally powers, and
    /// every hero in the dungeon for powers without a unit target. Mana is spent only when a
    /// target exists.
    /// </summary>
    public void OnActivePower(PowerKey eID, Unit unit = null)
    {
        if (eID == PowerKey.eNone)
        {
            return;
        }

        if (eSelectedPower != eID)
        {
            eSelectedPower = eID;
            // Which units can be touched depends on the selected power's target.
            for (int i = 0; i < listAllUnit.Count; i++)
            {
                if (listAllUnit[i] != null) listAllUnit[i].SetCollider(isUnitTouchable);
            }
        }

        if (!GC.eDungeonUIType.Equals(UIActionType.eBattle) || bGameOver || bEnterNight || MWUnit == null || MWUnit.isDead)
        {
            return;
        }

        int nCost = GC.GetPowerCost(eID);
        if (GC.fMana < nCost)
        {
            return;
        }

        PowerData data = BData.GetPower(eID);
        List<Unit> listTarget = new List<Unit>();
        switch (data.eTarget)
        {
            case TargetFindType.eEnemy:
                listTarget.Add((unit != null && unit.isHero && !unit.isDead) ? unit : unitCloseMW);
                break;
            case TargetFindType.eAlly:
                listTarget.Add((unit != null && !unit.isHero && !unit.isDead) ? unit : MWUnit);
                break;
            default:
                for (int i = 0; i < listAllHero.Count; i++)
                {
                    if (listAllHero[i] != null && !listAllHero[i].isDead && listAllHero[i].nowArea != null)
                    {
                        listTarget.Add(listAllHero[i]);
                    }
                }
                break;
        }
        listTarget.RemoveAll(u => u == null);

        if (listTarget.Count == 0)
        {
            return;
        }

        GC.fMana -= nCost;
        eLastClickPower = eID;

        // Backlash costs the demon lord a share of her HP; the ascetic token gives a hate per mana spent.
        if (GC.fMWTakeDmgOnPower > 0f) MWUnit.SetDamage(MWUnit.fCurrentHP * GC.fMWTakeDmgOnPower, true);
        if (GC.bMWGainHatePerManaConsume && nCost > 0) MWUnit.AddBuff(BuffKey.eHate, (long)nCost);

        float fHeal = GC.GetPowerDmg(eID, MWUnit.fFixAtk);
        for (int i = 0; i < listTarget.Count; i++)
        {
            if (data.eTarget == TargetFindType.eAlly)
            {
                // -1 stops the power's damage on an ally; its damage value heals instead.
                OnActivePowerToUnit(listTarget[i], eID, -1f);
                if (fHeal > 0f) OnUnitHeal(listTarget[i], fHeal, MWUnit, SkillKey.eNone);
            }
            else
            {
                OnActivePowerToUnit(listTarget[i], eID, 0f, data.eTarget == TargetFindType.eNone);
            }
        }

        RefreshMana();
    }

    /// <summary>
    /// One battle action of a unit: a basic attack on enemies in its area, or an active skill.
    /// </summary>
    public void OnUnitAction(Unit unit, SkillKey eSkill)
    {
        if (unit == null || unit.isDead || unit.nowArea == null)
        {
            return;
        }

        unit.OnStartAction();

        if (unit.CheckBuff(BuffKey.eStun))
        {
            // A stunned unit spends the action doing nothing.
            ShowUnitStateText(strStunText, unit.transform.position);
        }
        else if (!eSkill.Equals(SkillKey.eAttack))
        {
            OnSkillAttack(unit, eSkill);
        }
        else
        {
            int nTarget = (GC.bMonsterAttackFixToSingleTarget && !unit.isHero) ? 1 : 1 + unit.nAttackTargetBonus + (unit.isMW ? GC.nMWAttackTargetPlus : 0);
            List<Unit> listTarget = GetTarget(unit.nowArea.uAreaUID, unit.isHero, TargetFindType.eEnemy, nTarget, unit, false);

            if (listTarget.Count > 0)
            {
                if (unit.nowArea.scRoom != null) unit.SetAttackMotion(true);
                unit.OnAttack();

                for (int i = 0; i < listTarget.Count; i++)
                {
                    // nAttackRepeatBonus extra hits on the same target, stopping once it falls.
                    for (int r = 0; r <= unit.nAttackRepeatBonus && !listTarget[i].isDead && !unit.isDead; r++)
                    {
                        AttackUnit(unit, listTarget[i], eSkill);
                    }
                }
            }
        }

        unit.OnUnitEndAction();
    }

    /// <summary>
    /// An active skill: damage on enemy targets, heal on ally targets, and the skill's buff on each.
    /// </summary>
    public void OnSkillAttack(Unit unit, SkillKey eSkill)
    {
        if (unit == null || unit.nowArea == null)
        {
            return;
        }

        SkillData data = BData.GetSkill(eSkill);
        ShowUnitStateText(data.strName, unit.transform.position);

        List<Unit> listTarget = GetTarget(unit.nowArea.uAreaUID, unit.isHero, data.eTarget, 1 + unit.nAttackTargetBonus, unit, true);
        if (listTarget.Count > 0 && unit.nowArea.scRoom != null && !unit.isDead)
        {
            unit.SetAttackMotion(true);
        }

        for (int i = 0; i < listTarget.Count; i++)
        {
            if (listTarget[i].isDead) continue;

            if (data.fDamage > 0 && listTarget[i].isHero != unit.isHero)
            {
                AttackUnit(unit, listTarget[i], eSkill);
            }
            if (data.fHeal > 0)
            {
                OnUnitHeal(listTarget[i], data.fHeal + data.fAtkFac * unit.fFixAtk, unit, eSkill);
            }
            if (!listTarget[i].isDead)
            {
                listTarget[i].AddBuff(eSkill, unit);
            }
        }
    }

    // One hit from pAtk on pHit. Evade (a monster may pass a hero's by chance), clumsy monsters, the
    // demon lord's evasion and a dazed attacker make it miss, unless the attacker never misses.
    private void AttackUnit(Unit pAtk, Unit pHit, SkillKey eSkill)
    {
        if (!pAtk.isNoMiss && pHit.CheckBuff(BuffKey.eEvade) && !(!pAtk.isHero && pHit.isHero && GC.fIgnoreEnemyEvadeChance > 0f && GC.GetRandom() < GC.fIgnoreEnemyEvadeChance))
        {
            pHit.ReduceBuff(BuffKey.eEvade, 1L, true);
            ShowUnitStateText(strMissText, pHit.transform.position);
            return;
        }
        if (!pAtk.isNoMiss && ((!pAtk.isHero && GC.fMonsterAttackMiss > 0f && GC.GetRandom() < GC.fMonsterAttackMiss)
            || (pHit.isMW && GC.fMWEvadeRate > 0f && GC.GetRandom() < GC.fMWEvadeRate)
            || (pAtk.CheckBuff(BuffKey.eDaze) && GC.fDazeMakeMissOnAttack > 0f && GC.GetRandom() < GC.fDazeMakeMissOnAttack)))
        {
            ShowUnitStateText(strMissText, pHit.transform.position);
            return;
        }

        if (!pAtk.isHero && pHit.CheckBuff(BuffKey.eBurn) && GC.fMonsterAddHasteChanceOnAttackBurn > 0f && GC.GetRandom() < GC.fMonsterAddHasteChanceOnAttackBurn)
        {
            pAtk.AddBuff(BuffKey.eHaste, (long)GC.nMonsterAddHasteOnAttackBurn);
        }
        // A hero that hits a hero may be charmed by it.
        if (pAtk.isHero && pHit.isHero && GC.fAddCharmChanceOnHeroAttackHero > 0f && GC.GetRandom() < GC.fAddCharmChanceOnHeroAttackHero)
        {
            pAtk.AddBuff(BuffKey.eCharm, 1L);
        }

        pHit.SetDamage(CalcGiveNTakeDamage(pAtk, pHit, eSkill, false), pAtk.isTrueDamage, false);
        pAtk.lastDealTarget = pHit;
        pAtk.OnDealDamage();

        if (pHit.isDead)
        {
            OnKillUnit(pAtk, pHit);
        }
    }

    /// <summary>
    /// Heals through the caster's and the target's heal modifiers. A heal is a negative hit.
    /// </summary>
    public void OnUnitHeal(Unit unit, float fHeal, Unit caster = null, SkillKey eSkill = SkillKey.eNone)
    {
        if (unit == null || unit.isDead || fHeal <= 0f)
        {
            return;
        }

        if (caster != null)
        {
            fHeal = caster.CalcGiveHeal(fHeal, eSkill);
        }

        unit.SetDamage(-unit.CalcTakeHeal(fHeal, eSkill), false, false);
    }

    /// <summary>
    /// Credits the killer. The dead unit's own bookkeeping is in OnUnitDead.
    /// </summary>
    public void OnKillUnit(Unit killer, Unit unit)
    {
        if (killer == null || unit == null)
        {
            return;
        }

        if (killer.nHateOnKill > 0 && !killer.isDead)
        {
            killer.AddBuff(BuffKey.eHate, (long)killer.nHateOnKill);
        }

        if (killer.isMW && unit.isHero)
        {
            GC.AddLong(ValueKey.eKillHeroByMW);
        }
    }

    /// <summary>
    /// Called once when a unit enters eDead. A hero is recorded as killed (score, prisoner, soul);
    /// a monster leaves the unit list until night puts it back.
    /// </summary>
    public void OnUnitDead(Unit unit)
    {
        if (unit == null)
        {
            return;
        }

        unit.OnUnitDead();

        // Dungeon-death skills of every other living unit.
        List<Unit> listAlive = listAllUnit.FindAll(u => u != null && u != unit && !u.isDead && u.bDungeonDeadSkill);
        for (int i = 0; i < listAlive.Count; i++)
        {
            listAlive[i].OnActiveSkillDungeonDead();
        }

        Area area = unit.nowArea;

        if (unit.nEvadeToAllOnKilled > 0)
        {
            List<Unit> listSide = unit.isHero ? listAllHero : listAllMonster;
            for (int i = 0; i < listSide.Count; i++)
            {
                if (listSide[i] != null && !listSide[i].isDead) listSide[i].AddBuff(BuffKey.eEvade, (long)unit.nEvadeToAllOnKilled);
            }
        }

        if (unit.isHero)
        {
            KillData kill = new KillData();
            kill.sID = unit.sUnitID;
            listKill.Add(kill);

            if (unit.isBoss) fBossKillScore += 1f;
            else if (unit.eUnitType == UnitType.eHeroSpecial) fEliteKillScore += 1f;
            else fHeroKillScore += 1f;

            GC.AddLong(ValueKey.eKillHeroForGene);
            if (unit.CheckBuff(BuffKey.eVulnerable))
            {
                GC.AddLong(ValueKey.eKillStateVulnerableHero);
            }

            // Fallen heroes wait as prisoner candidates for the battle reward.
            if (!bFullPrison)
            {
                listTempPrisoner.Add(unit.sUnitID);
            }

            // Soul is collected by chance, higher in the altar's range.
            float fChance = (area != null && GC.listAdjacentAlter.Contains(area.uAreaUID)) ? (float)GC.fSoulCollectChance : (float)GC.fSoulCollectChanceOutAlter;
            if (fChance > 0f && GC.GetRandom(0f, 1f) < fChance)
            {
                uBattleSoul += (long)(1 + BData.GetUnit(unit.sUnitID).byGrade);
                if (GC.nHateOnSoulCollect > 0 && area != null)
                {
                    GiveBuffToArea(false, area.uAreaUID, BuffKey.eHate, GC.nHateOnSoulCollect);
                }
            }

            // bTrapIn is up while a trap's hit lands.
            if (unit.bTrapIn)
            {
                if (GC.fGainSoulChanceOnTrapKill > 0f && GC.GetRandom(0f, 1f) < GC.fGainSoulChanceOnTrapKill) uBattleSoul += (long)GC.nGainSoulOnTrapKill;
                if (GC.nGainGoldOnTrapKill > 0) nBattleGold += GC.nGainGoldOnTrapKill;
                if (unit.nTrapevadeToAllOnTrapKilled > 0)
                {
                    for (int i = 0; i < listAllHero.Count; i++)
                    {
                        if (listAllHero[i] != null && !listAllHero[i].isDead) listAllHero[i].AddBuff(BuffKey.eTrapevade, (long)unit.nTrapevadeToAllOnTrapKilled);
                    }
                }
            }

            if (area != null)
            {
                // The goddesses mark the monsters and heroes of the room where the hero fell.
                GiveBuffToArea(false, area.uAreaUID, BuffKey.eWeak, GC.nMonGainWeakOnHeroDead);
                GiveBuffToArea(false, area.uAreaUID, BuffKey.eVulnerable, GC.nMonGainVulnerableOnHeroDead);
                GiveBuffToArea(false, area.uAreaUID, BuffKey.eStun, GC.nMonGainStunOnHeroDead);
                GiveBuffToArea(false, area.uAreaUID, BuffKey.eStiff, GC.nMonGainStiffOnHeroDead);
                GiveBuffToArea(true, area.uAreaUID, BuffKey.eUndead, GC.nHeroGainUndeadOnHeroDead);
                GiveBuffToArea(true, area.uAreaUID, BuffKey.eSwift, GC.nHeroGainSwiftOnHeroDead);
                LeaveRoomFight(unit, area.scRoom);
            }
        }
        else if (!unit.isMW)
        {
            if (!listDeadMonster.Contains(unit)) listDeadMonster.Add(unit);
            listAllUnit.Remove(unit);

            if (GC.nMWHateOnMonDead > 0) MWUnit.AddBuff(BuffKey.eHate, GC.nMWHateOnMonDead);

            // Heroes fighting in a room with no monster left move on.
            if (area != null && GetUnitInArea(area.uAreaUID, false).Count == 0)
            {
                List<Unit> listHero = new List<Unit>(GetUnitInArea(area.uAreaUID, true));
                for (int i = 0; i < listHero.Count; i++)
                {
                    if (listHero[i].isBattle) OnUnitBattleLeave(listHero[i], area.uAreaUID);
                }
            }
        }
    }

    /// <summary>
    /// A hero ends its fight in a room and walks on.
    /// </summary>
    public void OnUnitBattleLeave(Unit unit, long uAreaUID)
    {
        if (unit == null || unit.isDead || !unit.isBattle)
        {
            return;
        }

        unit.BattleLeave();
        LeaveRoomFight(unit, GetRoom(uAreaUID));
    }

    // The hero is out of the room's fight; with no hero left the monsters stand down.
    private void LeaveRoomFight(Unit hero, Room room)
    {
        if (room == null)
        {
            return;
        }

        room.listHero.Remove(hero);
        room.listHero.RemoveAll(u => u == null || u.isDead);
        if (room.listHero.Count == 0)
        {
            for (int i = 0; i < room.listMonster.Count; i++)
            {
                if (room.listMonster[i] != null && room.listMonster[i].isBattle) room.listMonster[i].SetState(Unit.State.eNone);
            }
        }
        room.RefreshFightPosForMonster();
    }

    /// <summary>
    /// The end of a hero's death animation: the hero leaves the field. The last one ends the battle.
    /// </summary>
    public void OnHeroDestroy(Unit unit)
    {
        if (unit == null)
        {
            return;
        }

        listAllHero.Remove(unit);
        listAllUnit.Remove(unit);
        unit.gameObject.SetActive(false);
        Destroy(unit.gameObject);

        CheckBattleEnd();
    }

    // The battle ends when every hero of the wave has appeared and none is left alive.
    private void CheckBattleEnd()
    {
        if (bEnterNight || bGameOver || crSetNight != null || (MWUnit != null && MWUnit.isDead))
        {
            return;
        }

        if (nCreateHeroListIdx < listTempCreateHero.Count)
        {
            return;
        }

        for (int i = 0; i < listAllHero.Count; i++)
        {
            if (listAllHero[i] != null && !listAllHero[i].isDead)
            {
                return;
            }
        }

        bClearHero = true;
        crSetNight = StartCoroutine(WaitAndSetNight(2f));
    }

    // Shows the victory, then turns to night and on to the battle result.
    private IEnumerator WaitAndSetNight(float fWait)
    {
        GoVictory.SetActive(true);
        PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");

        yield return new WaitForSeconds(fWait);

        crSetNight = null;
        SetNight();
        fBattleSpeed = 1f;
        StartCoroutine(ShowBattlePanel(false));
        NextScene();
    }

    /// <summary>
    /// Gives the battle's exp to the monsters, the demon lord and the rooms, and opens one reward
    /// row per entry of GC.listBattleReward for the result screen.
    /// </summary>
    public void InitBattleResult()
    {
        bBattleRewardEnd = false;

        long nUnitExp = (long)((int)nBattleUnitExp * GC.fMonsterExpBonus);
        long nRoomExp = (long)((int)nBattleExp * GC.fFacilityExpBonus);

        List<PlayerMonsterData> listMon = new List<PlayerMonsterData>(listSaveMonster);
        if (GC.current.dataMW != null && !listMon.Contains(GC.current.dataMW)) listMon.Add(GC.current.dataMW);

        listBattleResultMon = new List<PlayerMonsterData>();
        for (int i = 0; i < listMon.Count && nUnitExp > 0; i++)
        {
            // Only the demon lord and monsters that stood in a room, and still exist.
            if (listMon[i] != GC.current.dataMW && (listMon[i].uBattleArea == 0 || GC.GetPlayerMonster(listMon[i].uID) == null)) continue;

            GC.AddExpPlayerMonster(listMon[i], nUnitExp);
            if (GC.AutoLevelUpMonster(listMon[i])) listBattleResultMon.Add(listMon[i]);
        }

        listBattleResultRoom = new List<PlayerAreaData>();
        List<long> listKey = new List<long>(dictRoom.Keys);
        for (int i = 0; i < listKey.Count && nRoomExp > 0; i++)
        {
            PlayerAreaData data = GC.GetPlayerAreaData(listKey[i]);
            if (data == null || data.eRoomID == RoomKey.eNone || data.eRoomID == RoomKey.eDarkRoad) continue;

            GC.AddExpPlayerRoom(data, nRoomExp);
            if (GC.AutoLevelUpRoom(data)) listBattleResultRoom.Add(data);
        }

        // The monsters' level-ups show first; each kind shows again with its button.
        if (listBattleResultMon.Count > 0) OnBattleResultMon();
        else OnBattleResultRoom();

        for (int i = 0; i < listBattleRewardItem.Count; i++)
        {
            listBattleRewardItem[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < GC.listBattleReward.Count; i++)
        {
            // One pooled row per reward, named after it.
            ScrollItemBattleReward item = nextBattleReward;
            item.gameObject.name = GC.listBattleReward[i].ToString();
            item.gameObject.SetActive(true);
            item.Init(GC.listBattleReward[i], i);
        }
    }

    /// <summary>
    /// The result screen's next button: the rewards not taken are left, and the flow goes on.
    /// </summary>
    public void OnBattleResultNext()
    {
        bBattleRewardEnd = true;
        NextScene();
    }

    /// <summary>
    /// The result's level-up buttons: the cards of the monsters, or the rooms, the battle levelled up.
    /// </summary>
    public void OnBattleResultMon()
    {
        if (listBattleResultMon.Count > 0) ShowUpgradeMonster(listBattleResultMon);
    }

    public void OnBattleResultRoom()
    {
        ShowUpgradeRoom(listBattleResultRoom);
    }
    #endregion

    #region 유닛 찾기
    public Room GetRoom(long uAreaUID)
    {
        Room room = null;
        dictRoom.TryGetValue(uAreaUID, out room);
        return room;
    }

    /// <summary>
    /// Living units of one side standing in the area. The list is shared: copy it before another
    /// call.
    /// </summary>
    public List<Unit> GetUnitInArea(long uAreaUID, bool isHero)
    {
        listAreaUnit.Clear();
        List<Unit> list = isHero ? listAllHero : listAllMonster;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null || list[i].isDead || list[i].nowArea == null || !list[i].gameObject.activeSelf) continue;
            if (list[i].nowArea.uAreaUID != uAreaUID) continue;

            listAreaUnit.Add(list[i]);
        }
        return listAreaUnit;
    }

    /// <summary>
    /// Living units of one side in the 8 areas around the area (not in it). Shared list.
    /// </summary>
    public List<Unit> GetAdjacentUnit(long uAreaUID, bool isHero)
    {
        listAdjacentUnit.Clear();
        if (!GC.dictAdjacentArea.ContainsKey(uAreaUID)) return listAdjacentUnit;

        List<long> listAdjacent = GC.dictAdjacentArea[uAreaUID];
        for (int i = 0; i < listAdjacent.Count; i++)
        {
            listAdjacentUnit.AddRange(GetUnitInArea(listAdjacent[i], isHero));
        }
        return listAdjacentUnit;
    }

    /// <summary>
    /// Up to nCount targets for a caster of side isHero in the area (nCount 0 or less: all).
    /// eAlly: its own side, eEnemy: the other side, eNone: the caster itself. A confused or betrayed
    /// caster may hit its own side. Without bRandom, units with more Hate and Taunt are picked first.
    /// Units walking through are not targets. Returns a new list.
    /// </summary>
    public List<Unit> GetTarget(long uAreaUID, bool isHero, TargetFindType eTarget, int nCount, Unit caster, bool bRandom)
    {
        List<Unit> listResult = new List<Unit>();
        if (eTarget == TargetFindType.eNone)
        {
            if (caster != null && !caster.isDead) listResult.Add(caster);
            return listResult;
        }

        bool bSide = eTarget == TargetFindType.eAlly ? isHero : !isHero;
        if (eTarget == TargetFindType.eEnemy && caster != null && ((caster.CheckBuff(BuffKey.eConfuse) && GC.GetRandom() < GC.fConfuseReverseChance)
            || (caster.CheckBuff(BuffKey.eBetray) && GC.GetRandom() < GC.fBetrayReverseChance)))
        {
            bSide = isHero;
        }

        listFindTarget.Clear();
        listFindTarget.AddRange(GetUnitInArea(uAreaUID, bSide));
        listFindTarget.RemoveAll(u => u.isMoving || (u == caster && eTarget == TargetFindType.eEnemy));

        // Shuffle, then move the most hated to the front.
        for (int i = listFindTarget.Count - 1; i > 0; i--)
        {
            int j = GC.GetRandom(0, i + 1);
            Unit temp = listFindTarget[i];
            listFindTarget[i] = listFindTarget[j];
            listFindTarget[j] = temp;
        }
        if (!bRandom)
        {
            listFindTargetResult.Clear();
            for (int i = 0; i < listFindTarget.Count; i++)
            {
                int nPos = 0;
                while (nPos < listFindTargetResult.Count && GetAggro(listFindTargetResult[nPos]) >= GetAggro(listFindTarget[i])) nPos++;
                listFindTargetResult.Insert(nPos, listFindTarget[i]);
            }
            listFindTarget.Clear();
            listFindTarget.AddRange(listFindTargetResult);
        }

        int nMax = nCount > 0 ? Mathf.Min(nCount, listFindTarget.Count) : listFindTarget.Count;
        for (int i = 0; i < nMax; i++)
        {
            listResult.Add(listFindTarget[i]);
        }
        return listResult;
    }

    private long GetAggro(Unit unit)
    {
        return unit.GetBuffStack(BuffKey.eHate) + (unit.CheckBuff(BuffKey.eTaunt) ? 10000L : 0L);
    }
    #endregion

    #region 전투 텍스트
    // Pooled battle text: the first inactive one, else a clone of listBattleText[0].
    private BattleText GetBattleTextItem()
    {
        for (int i = 0; i < listBattleText.Count; i++)
        {
            if (!listBattleText[i].gameObject.activeSelf)
            {
                return listBattleText[i];
            }
        }

        GameObject goText = UnityEngine.Object.Instantiate<GameObject>(listBattleText[0].gameObject);
        goText.transform.SetParent(listBattleText[0].transform.parent, false);
        goText.transform.localScale = listBattleText[0].transform.localScale;
        BattleText item = goText.GetComponent<BattleText>();
        listBattleText.Add(item);
        return item;
    }

    /// <summary>
    /// One text for all hits a unit took in a frame: damage, heal (negative, green) and blocked
    /// amount in brackets.
    /// </summary>
    public void ShowBattleText(float fDamage, long nBlocked, int nCount, Unit unit)
    {
        if (unit == null || listBattleText.Count == 0)
        {
            return;
        }

        sb.Length = 0;
        Color clText = clBlockText;
        if (fDamage < 0f)
        {
            sb.Append('+').Append(Mathf.RoundToInt(-fDamage).ToString("N0"));
            clText = Color.green;
        }
        else if (fDamage > 0f)
        {
            sb.Append(Mathf.RoundToInt(fDamage).ToString("N0"));
            clText = unit.isHero ? Color.white : Color.red;
        }
        if (nBlocked > 0)
        {
            if (sb.Length > 0) sb.Append(' ');
            sb.Append('(').Append(nBlocked.ToString("N0")).Append(')');
        }
        if (sb.Length == 0)
        {
            return;
        }

        // Several hits in one frame rise higher.
        GetBattleTextItem().SetUnitText(sb.ToString(), unit.transform.position, clText, GC.GetRandom(-24f, 24f), 32f + 8f * Mathf.Min(nCount - 1, 4));
    }

    public void ShowUnitStateText(string strText, Vector3 vPos)
    {
        if (string.IsNullOrEmpty(strText) || listBattleText.Count == 0)
        {
            return;
        }

        GetBattleTextItem().SetUnitText(strText, vPos, clStateText, 0f, 40f);
    }
    #endregion

    #region 획득/변경 카드 연출
    public void ShowAcquireMonster(PlayerMonsterData data)
    {
        ShowAcquireMonster(new List<PlayerMonsterData> { data });
    }

    public void ShowAcquireMonster(List<PlayerMonsterData> list)
    {
        list = list.FindAll(d => d != null);
        for (int i = 0; i < list.Count; i++)
        {
            ScrollItemCard itemCard = NextShowCard;
            itemCard.InitUnitCard(CardCmd.ePlayerMonsterDetail, list[i], null, false, 0, 0, 0, 0, -1f, 1f, null, null, null, false);
            ShowAcquireCard(itemCard, i, list.Count);
        }
    }

    public void ShowAcquirePrisoner(PlayerPrisonerData data)
    {
        ShowAcquirePrisoner(new List<PlayerPrisonerData> { data });
    }

    public void ShowAcquirePrisoner(List<PlayerPrisonerData> list)
    {
        list = list.FindAll(d => d != null);
        for (int i = 0; i < list.Count; i++)
        {
            ScrollItemCard itemCard = NextShowCard;
            itemCard.InitPrisonerCard(CardCmd.ePlayerPrisonerView, list[i].sID, list[i].uID);
            ShowAcquireCard(itemCard, i, list.Count);
        }
    }

    public void ShowAcquireRoom(PlayerAreaData data)
    {
        if (data == null) return;

        ScrollItemCard itemCard = NextShowCard;
        itemCard.InitRoomCard(CardCmd.ePlayerRoomDetail, data, false, 0, 0f, 1f);
        ShowAcquireCard(itemCard, 0, 1);
    }

    // Cards in a row 250 apart; a row wider than the screen is squeezed into it.
    private void ShowAcquireCard(ScrollItemCard itemCard, int nCnt, int nMax)
    {
        bool bOver = GC.fScreenWidth > 0f && nMax > 1 && nMax * 250f > GC.fScreenWidth;
        float fFactor = bOver ? (GC.fScreenWidth - 250f) / (nMax - 1) : 0f;
        itemCard.ShowAcquire(nCnt, nMax, bOver, fFactor);
        if (nCnt == 0) PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
    }

    public void ShowDisappearMonster(PlayerMonsterData data)
    {
        if (data == null) return;

        ScrollItemCard itemCard = NextShowCard;
        itemCard.InitUnitCard(CardCmd.ePlayerMonsterDetail, data, null, false, 0, 0, 0, 0, -1f, 1f, null, null, null, false);
        itemCard.ShowDisappear();
    }

    public void ShowDisappearPrisoner(PlayerPrisonerData data)
    {
        if (data == null) return;

        ScrollItemCard itemCard = NextShowCard;
        itemCard.InitPrisonerCard(CardCmd.ePlayerPrisonerView, data.sID, data.uID);
        itemCard.ShowDisappear();
    }

    public void ShowUpgradeRoom(PlayerAreaData data)
    {
        ShowUpgradeRoom(new List<PlayerAreaData> { data });
    }

    public void ShowUpgradeRoom(List<PlayerAreaData> list)
    {
        List<RectTransform> rtrList = new List<RectTransform>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] == null) continue;

            ScrollItemCard itemCard = NextShowCard;
            itemCard.InitRoomCard(CardCmd.ePlayerRoomDetail, list[i], false, 0, 0f, 1f);
            itemCard.rtTransform.anchoredPosition = new Vector2(-150f * (list.Count - 1) + 300f * i, 0f);
            rtrList.Add(itemCard.rtTransform);
        }
        if (rtrList.Count > 0) StartCoroutine(UpgradeAnimation(rtrList));
    }

    public void ShowChangeMonster(PlayerMonsterData dataBefore, PlayerMonsterData dataAfter)
    {
        ScrollItemCard itemBefore = NextShowCard;
        itemBefore.InitUnitCard(CardCmd.ePlayerMonsterDetail, dataBefore, null, false, 0, 0, 0, 0, -1f, 1f, null, null, null, false);
        ScrollItemCard itemAfter = NextShowCard;
        itemAfter.InitUnitCard(CardCmd.ePlayerMonsterDetail, dataAfter, null, false, 0, 0, 0, 0, -1f, 1f, null, null, null, false);
        StartCoroutine(ChangeAndAcquireCard(itemBefore, itemAfter, false));
    }

    public void ShowChangeMonsterFromPrisoner(PlayerPrisonerData dataBefore, PlayerMonsterData dataAfter, bool bShowBG)
    {
        ScrollItemCard itemBefore = NextShowCard;
        itemBefore.InitPrisonerCard(CardCmd.ePlayerPrisonerView, dataBefore.sID, dataBefore.uID);
        ScrollItemCard itemAfter = NextShowCard;
        itemAfter.InitUnitCard(CardCmd.ePlayerMonsterDetail, dataAfter, null, false, 0, 0, 0, 0, -1f, 1f, null, null, null, false);
        StartCoroutine(ChangeAndAcquireCard(itemBefore, itemAfter, bShowBG));
    }

    public void ShowChangeMonsterToEquipment(PlayerMonsterData dataBefore, PlayerEquipmentData dataAfter, bool bShowBG)
    {
        ScrollItemCard itemBefore = NextShowCard;
        itemBefore.InitUnitCard(CardCmd.ePlayerMonsterDetail, dataBefore, null, false, 0, 0, 0, 0, -1f, 1f, null, null, null, false);
        ScrollItemCard itemAfter = NextShowCard;
        itemAfter.InitEquipmentCard(CardCmd.eEquipmentDetail, dataAfter);
        StartCoroutine(ChangeAndAcquireCard(itemBefore, itemAfter, bShowBG));
    }

    // The old card drops away, then the new one pops in where it stood.
    private IEnumerator ChangeAndAcquireCard(ScrollItemCard itemBefore, ScrollItemCard itemAfter, bool bShowBG)
    {
        isCardAnimationPlay = true;
        // Kept active (so the pool does not hand it out) but unseen until its turn.
        itemAfter.rtTransform.localScale = Vector3.zero;

        yield return StartCoroutine(ChangeCardAnimation(new List<RectTransform> { itemBefore.rtTransform }, new List<RectTransform> { itemAfter.rtTransform }, bShowBG));

        itemAfter.ShowAcquire(0, 1);
        yield return new WaitForSeconds(2f);

        goShowCardBG.SetActive(false);
        isCardAnimationPlay = false;
    }
    #endregion
}
