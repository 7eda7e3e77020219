/*
 * Creates and changes the player's saved game state in `current`: dungeon area blueprints,
 * monsters, prisoners and equipment, plus the experience formulas and level-up loops for rooms,
 * monsters and the rebirth tracks. New monsters and rooms are made in two steps: a Get... method
 * rolls a fresh data object (random upgrade flag, starting experience, automatic level-up), and a
 * Create... method stores it in the matching dictionary in `current`, writes logs and notifies the
 * defence page when one exists. Monsters and prisoners get IDs from persistent counters kept
 * through the ObscuredPrefs-backed Set/Get value helpers. Experience is added to nNewExp and then
 * spent by the AutoLevelUp loops, which subtract each level's cost until the remainder is too
 * small. The rebirth store methods keep purchase counts per key.
 */
using System.Collections.Generic;
using UnityEngine;

using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;  

public partial class GC : MonoBehaviour
{
    #region Get , Set PlayerAreaData
    /// <summary>
    /// Puts a copy of pData into the existing area uAreaID. The grid position and nDisuseTimes are
    /// taken from the stored entry, so only the room content changes. GetPlayerAreaData must find
    /// uAreaID.
    /// </summary>
    public static PlayerAreaData CreateNewPlayerRoom(long uAreaID, PlayerAreaData pData)
    {
        PlayerAreaData pOri = GetPlayerAreaData(uAreaID);
        PlayerAreaData pAreaData = pData.copy;

        pAreaData.uID = uAreaID;
        pAreaData.nGridX = pOri.nGridX;
        pAreaData.nGridY = pOri.nGridY;
        pAreaData.nDisuseTimes = pOri.nDisuseTimes;

        current.dictAreaBlueprint[uAreaID] = pAreaData;

        // Registers the area for batch particle effects only once. The Contains check stops the
        // same ID being added twice.
        if (pageDefence.obj != null && !pageDefence.obj.listBatchParticleArea.Contains(uAreaID))
        {
            pageDefence.obj.listBatchParticleArea.Add(uAreaID);
        }

        // Empty rooms and shrine rooms do not count as a rebuild.
        if (!pData.eRoomID.Equals(RoomKey.eNone) && !BData.GetRoom(pData.eRoomID).eRoomType.Equals(RoomType.eShrine))
        {
            AddLog(LogKey.eReBuildRoom, 1);
        }

        // Every area is scanned on each placement. Once no area is left at eNone, each further
        // placement writes the all-rooms log again, not only the first time.
        List<PlayerAreaData> l = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        
        bool bAllRoomBuild = true;

        for(int i=0; i<l.Count; i++)
        {
            if(l[i].eRoomID.Equals(RoomKey.eNone))
            {
                bAllRoomBuild = false;
            }
        }

        if(bAllRoomBuild)
        {
            AddLog(LogKey.eReAllRoomInDungeon, 1);
        }

        AddItemLog(ItemType.eRoom, pAreaData.eRoomID);

        return pAreaData;
    }

    /// <summary>
    /// Rolls a room template without storing it; CreateNewPlayerRoom places it. The upgrade flag is
    /// set if relic eUnknowRelic3 is held, or by a 10-in-100 roll for rooms graded below
    /// nBossBattle. A non-default nFixUpg overrides both: 0 forces false, and any other value
    /// forces true.
    /// </summary>
    public static PlayerAreaData GetNewPlayerRoom(RoomKey eKey, int nExp = -1, int nFixUpg = -1)
    {
        bool bUpgrade = CheckRelic(RelicKey.eUnknowRelic3);

        PlayerAreaData pAreaData = new PlayerAreaData();

        if (BData.GetRoom(eKey).byGrade < nBossBattle && GetRandom(0, 100) < 10)
        {
            bUpgrade = true;
        }

        if (nFixUpg != -1)
        {
            bUpgrade = nFixUpg == 0 ? false : true;
        }

        pAreaData.eRoomID = eKey;
        pAreaData.bRoomUpgrade = bUpgrade;
        pAreaData.nUpgrade = 0;
        pAreaData.nDisuseTimes = 0;
        // An nExp of -1 means a random amount scaled by day. On day 7 this draws from
        // GetRandom(70, 140).
        pAreaData.nNewExp = nExp == -1 ? GC.GetRandom((int)nRefDay * 10, (int)nRefDay * 20) : nExp;

        // Rooms whose base nExp is 0 never level, so the level-up step is skipped for them.
        if(BData.GetRoom(eKey).nExp > 0)
        {
            GC.AutoLevelUpRoom(pAreaData);
        }

        return pAreaData;
    }
    #endregion

    #region Get , Set PlayerMonsterData
    /// <summary>
    /// Rolls a monster without registering it. The defaults work as follows: nGrade -1 takes the
    /// unit's grade, a null listSkill takes its start skills, and nExp -1 gives random experience.
    /// The upgrade roll is 20-in-100 for units graded below nBossBattle, and nFixUpg overrides it
    /// the same way as for rooms.
    /// </summary>
    public static PlayerMonsterData GetNewPlayerMonsterData(short sID
        , long uBatchArea = 0, int nGrade = -1
        , List<SkillKey> listSkill = null, long nExp = -1
        , bool bCulture = false, int nFixUpg = -1
        , int nUpgrade = 0)
    {
        bool bUpgrade = false;
        PlayerMonsterData pMonsterData = new PlayerMonsterData();

        UnitData d = BData.GetUnit(sID);

        if (BData.GetUnit(sID).byGrade < nBossBattle && GetRandom(0, 100) < 20)
        {
            bUpgrade = true;
        }

        if (nFixUpg != -1)
        {
            bUpgrade = nFixUpg == 0 ? false : true;
        }

        pMonsterData.sID = sID;

        if(listSkill == null)
        {
            pMonsterData.listSkill.AddRange(d.listStartSkill);
        } else
        {
            pMonsterData.listSkill.AddRange(listSkill);
        }

        
        pMonsterData.uBattleArea = uBatchArea;
        pMonsterData.nLevel = 0;
        pMonsterData.bUpgrade = bUpgrade;
        pMonsterData.nUpgrade = nUpgrade;
        // For random experience, a value between half the day and the full day is rounded and
        // multiplied by 100. Day 10 gives 500 to 1000.
        pMonsterData.nNewExp = nExp == -1 ? Mathf.RoundToInt(GetRandom((int)nRefDay * 0.5f, (int)nRefDay)) * 100: nExp;
        pMonsterData.nGrade = nGrade < 0 ? BData.GetUnit(sID).byGrade : nGrade;
        // The monster starts at level 0, and this call turns the starting experience into levels.
        AutoLevelUpMonster(pMonsterData);

        long nEggExp = 0;

        // For cultured monsters, the bonus level count is the rounded fValue1 of every hatchery
        // area plus the eEggMonsterLv rebirth factor. The cost of that many further levels is
        // added. For example, at level 3 with 2 bonus levels, it adds the cost of level 3 plus the
        // cost of level 4, so the second level-up gains those two levels on top of the leftover
        // experience.
        if(bCulture)
        {
            int nCombineInkubator = 0;
            List<PlayerAreaData> l = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i].eRoomID != RoomKey.eHatchery) continue;
                nCombineInkubator += Mathf.RoundToInt(l[i].fValue1);
            }

            nCombineInkubator += (int)GetRebirthStoreFactor(ValueKey.eEggMonsterLv);
            for (int i = 0; i < nCombineInkubator; i++)
            {
                nEggExp += CalcNeedExpMonster((int)(pMonsterData.nLevel+i), pMonsterData.byGrade);
            }
            pMonsterData.nNewExp += nEggExp;

            AutoLevelUpMonster(pMonsterData);
        }

        return pMonsterData;
    }

    /// <summary>
    /// Registers pData itself under a new uID taken from the eMonsterUID counter. Dictionary.Add
    /// throws if that ID already exists. It logs the unit and each of its skills, unlocks a locked
    /// unit by the event or normal path, and shows the acquire popup only when bAny is true.
    /// </summary>
    public static PlayerMonsterData CreateNewPlayerMonster(PlayerMonsterData pData, bool bAny = true)
    {
        PlayerMonsterData pMonsterData = pData;
        UnitData d = BData.GetUnit(pData.sID);

        pMonsterData.uID = GC.AddLong(ValueKey.eMonsterUID);
        pMonsterData.nGetDay = (int)nRefDay;
        current.dictMonster.Add(pMonsterData.uID, pMonsterData);

        for (int i=0; i<pMonsterData.listSkill.Count; i++)
        {
            AddItemLog(ItemType.eSkill, pMonsterData.listSkill[i]);
        }

        AddLog(LogKey.eReCultureMon, 1);
        AddLog(LogKey.eAccMonCnt, 1);

        if (d.eUnitType.Equals(UnitType.eMonGirl))
        {
            AddLog(LogKey.eReCultureGirlMon, 1);
        }

        AddItemLog(ItemType.eUnit, pMonsterData.sID);

        if (d.bEvent && d.bLock)
        {
            AddUserUnlockUnitForEvent(pData.sID);
        } else if (!d.bEvent && d.bLock)
        {
            AddUserUnlockUnit(pData.sID);
        }

        if (pageDefence.obj != null && bAny)
        {
            pageDefence.obj.ShowAcquireMonster(pMonsterData);
        }

        return pMonsterData;
    }
    #endregion

    #region Get , Set PlayerPrisonerData
    /// <summary>
    /// fDmgRate is the share of maximum mental that starts as damage. For example, nMetal 200 with
    /// a rate of 0.25 gives 50; the cast truncates any fraction.
    /// </summary>
    public static PlayerPrisonerData CreateNewPlayerPrisoner(short sID, float fDmgRate = 0f, bool bAny = true)
    {
        PlayerPrisonerData data = new PlayerPrisonerData();
        data.uID = GC.AddLong(ValueKey.ePrisonerUID);
        data.sID = sID;
        data.isTorture = false;
        data.nGetDay = (int)nRefDay;
        data.nMaxMental = BData.GetUnit(data.sID).nMetal;
        data.nDmgMental = (int)(data.nMaxMental * fDmgRate);

        current.dictPrisoner.Add(data.uID, data);

        AddItemLog(ItemType.ePrisoner, sID);

        if (pageDefence.obj != null && bAny)
        {
            pageDefence.obj.ShowAcquirePrisoner(data);
        }

        return data;
    }
    #endregion

    #region Get , Set PlayerEquipmentData
    /// <summary>
    /// Picks a grade by weight, then picks equipment of that grade uniformly. Grades 0 to 4 weigh
    /// 1, 1, 1, 0.75 and 0.5. Grade 5 weighs 0.25 and is included only when some grade-5 equipment
    /// is unlocked. Rebirth factors lower the weights of grades 0 and 1.
    /// </summary>
    public static PlayerEquipmentData CreateNewPlayerEquipment(bool bRare = false, List<short> listExcept = null)
    {
        List<float> weightList = new List<float>();

        weightList.Add(1f);
        weightList.Add(1f);
        weightList.Add(1f);
        weightList.Add(0.75f);
        weightList.Add(0.5f);

        if (BData.GetUnlockEquipmentByGrade(5).Count > 0)
        {
            weightList.Add(0.25f);
        }

        weightList[0] -= GetRebirthStoreFactor(ValueKey.eReduceEquipGrade0Rate);
        weightList[1] -= GetRebirthStoreFactor(ValueKey.eReduceEquipGrade1Rate);

        float fWeight = 0;

        // Weights of zero or less are left out of both the total and the pick, so a fully reduced
        // grade can never be drawn.
        for (int i = 0; i < weightList.Count; i++)
        {
            if (weightList[i] <= 0) continue;
            fWeight += weightList[i];
        }

        float fRandom = GetRandom(0f, fWeight);
        float fLength = 0;
        byte byGrade = 0;

        // Walks the cumulative intervals. With a total of 4.25 and a draw of 2.9, grade 0 covers
        // [0,1), grade 1 covers [1,2) and grade 2 covers [2,3), so grade 2 is chosen. If no
        // interval matches, byGrade stays 0.
        for (int i = 0; i < weightList.Count; i++)
        {
            if (weightList[i] <= 0) continue;

            if (fLength <= fRandom && fRandom < fLength + weightList[i])
            {
                byGrade = (byte)i;
                break;
            }
            else fLength += weightList[i];
        }

        List<EquipmentData> lAll = new List<EquipmentData>();

        // The rare pool ignores listExcept.
        if (bRare)
        {
            lAll.AddRange(BData.listRareEquipment);
        }
        else
        {
            lAll.AddRange(BData.GetUnlockEquipmentByGrade(byGrade));

            // Removes excluded IDs from the grade pool. If that leaves the pool empty, the rare
            // list is used instead.
            if (listExcept != null)
            {
                for(int i=0; i<listExcept.Count; i++)
                {
                    EquipmentData e = BData.GetEquipment(listExcept[i]);

                    if(lAll.Contains(e))
                    {
                        lAll.Remove(e);
                    }
                }
            }

            if (lAll.Count < 1)
            {
                lAll.AddRange(BData.listRareEquipment);
            }
        }

        EquipmentData c = lAll[GetRandom(0, lAll.Count)];

        return GC.GetNewPlayerEquipmentData(c.sID);
    }

    /// <summary>
    /// Builds an unowned equipment instance. It carries the equipment's single skill only when that
    /// skill is not eNone.
    /// </summary>
    public static PlayerEquipmentData GetNewPlayerEquipmentData(short sID)
    {
        EquipmentData data = BData.GetEquipment(sID);
        PlayerEquipmentData pData = new PlayerEquipmentData();

        pData.sID = sID;

        if(!data.skill.Equals(SkillKey.eNone))
        {
            pData.listSkill.Add(data.skill);
        }

        return pData;
    }
    #endregion

    #region Relation Monster
    /// <summary>
    /// Swaps a monster for another unit. It keeps the battle area and the accumulated experience
    /// from GetAccuMonExp, but grade and skills reset to the new unit's defaults and the upgrade
    /// flag is rolled again. pageDefence.obj is used without a null check, so the defence page must
    /// exist. The order is: show the change, remove the old monster with its message but no
    /// disappear animation, then register the new one without the acquire popup.
    /// </summary>
    public static void ChangePlayerMonster(PlayerMonsterData pData, short sID)
    {
        PlayerMonsterData pNewData = GetNewPlayerMonsterData(
                sID, pData.uBattleArea
                , BData.GetUnit(sID).byGrade
                , BData.GetUnit(sID).listStartSkill
                , GetAccuMonExp(pData)
            );

        pageDefence.obj.ShowChangeMonster(pData, pNewData);
        RemovePlayerMonster(pData.uID, false, true);
        CreateNewPlayerMonster(pNewData, false);
    }

    /// <summary>
    /// An unknown uID is ignored. UI feedback happens only when the defence page exists and the
    /// monster was found.
    /// </summary>
    public static void RemovePlayerMonster(long uID, bool bAny = true, bool bMessage = true)
    {
        PlayerMonsterData pMonsterData = null;

        if (current.dictMonster.ContainsKey(uID))
        {
            pMonsterData = current.dictMonster[uID];
            current.dictMonster.Remove(uID);
        }

        if (pageDefence.obj == null) return;

        if (pMonsterData == null) return;

        if(bAny)
        {
            pageDefence.obj.ShowDisappearMonster(pMonsterData);
        }

        if (bMessage)
        {
            pageDefence.obj.SetMessageBox(ItemType.eUnit, BData.GetUnit(pMonsterData.sID).strName, "remove");
        }
    }

    /// <summary>
    /// The area itself stays in the blueprint; only its room is cleared to eNone. The animation
    /// receives a copy taken before clearing, so it still sees the old room.
    /// </summary>
    public static void RemovePlayerArea(long uID, bool bAni = true, float fDelayTime = 0f)
    {
        PlayerAreaData pAreaData = GetPlayerAreaData(uID);

        if (pageDefence.obj != null && bAni)
        {
            pageDefence.obj.WaitAndActionEnter(fDelayTime, "RemoveRoom", pAreaData.copy, true);
        }

        pAreaData.eRoomID = RoomKey.eNone;
    }

    /// <summary>
    /// The first call sets the upgrade flag. Later calls raise nUpgrade until it reaches
    /// nMonUpgradableCount, after which they do nothing.
    /// </summary>
    public static void UpgradePlayerMonster(PlayerMonsterData data)
    {
        if (!data.bUpgrade)
        {
            data.bUpgrade = true;
        }
        else if (data.nUpgrade < nMonUpgradableCount)
        {
            data.nUpgrade++;
        }
    }
    #endregion

    #region Relation Blueprint
    /// <summary>
    /// Works the same as the monster upgrade, but only trap rooms gain levels beyond the flag. A
    /// non-trap room that is already upgraded returns before the top bar refresh.
    /// </summary>
    public static void UpgradePlayerAreaRoom(PlayerAreaData data)
    {
        if (!data.bRoomUpgrade)
        {
            data.bRoomUpgrade = true;
        }
        else
        {
            if (!BData.GetRoom(data.eRoomID).bTrap) return;

            if (data.nUpgrade < nRoomUpgradableCount)
            {
                data.nUpgrade++;
            }
        }

        if(pageDefence.obj != null)
        {
            pageDefence.obj.bRefreshTopbar = true;
        }
    }
    #endregion

    #region Monster Level Relation
    /// <summary>
    /// Only adds experience. Levels change when an AutoLevelUp method runs.
    /// </summary>
    public static void AddExpPlayerMonster(PlayerMonsterData data, long nExp)
    {
        data.nNewExp += nExp;
    }

    public static void AddExpPlayerRoom(PlayerAreaData data, long nExp)
    {
        data.nNewExp += nExp;
    }

    /// <summary>
    /// The cost is (80 + L*(8 + 0.3L)) scaled by fMonNeedExpBonus and truncated; byGrade is not
    /// used. At level 10 with a bonus of 1, this is 80 + 10*11 = 190.
    /// </summary>
    public static long CalcNeedExpMonster(long nLevel, int byGrade = 0)
    {
        return (long)(((80 + nLevel * (8 + nLevel * 0.3f))) * fMonNeedExpBonus);
    }
    #endregion

    #region Need Exp
    /// <summary>
    /// The cost is the room's base nExp times fExpPow raised to the level. With a base of 100 and a
    /// power of 1.5, level 2 costs 225.
    /// </summary>
    public static long CalcNeedExpRoom(RoomKey eID, long nLevel)
    {
        return (long)(BData.GetRoom(eID).nExp * Mathf.Pow(BData.GetRoom(eID).fExpPow, nLevel));
    }

    /// <summary>
    /// The cost is 500 + L*(750 + 250L), multiplied by L*(L-8)^2 from level 9 on. Level 2 costs
    /// 3000. Level 10 costs 33000 * 40 = 1,320,000.
    /// </summary>
    public static long CalcNeedExpMawangRebirth(long nLevel)
    {
        return (500 + nLevel * (750 + nLevel * 250)) * (nLevel >= 9 ? nLevel * (nLevel - 8) * (nLevel - 8) : 1);
    }

    /// <summary>
    /// The cost is 250 + L*(250 + 75L). Level 2 costs 1050.
    /// </summary>
    public static long CalcNeedExpUserRebirth(long nLevel)
    {
        return 250 + nLevel * (250 + nLevel * 75);
    }

    /// <summary>
    /// The cost is (L+2)*50, so level 0 costs 100.
    /// </summary>
    public static long CalcNeedExpBeyond(long nLevel)
    {
        return (nLevel + 2) * 50;
    }
    #endregion

    #region Level Up

    #region User
    /// <summary>
    /// Refuses to level once no locked relic, room or monster remains. It does not check that
    /// enough experience is held, so the caller must. The cost is subtracted before the level rises
    /// because the cost depends on the current level.
    /// </summary>
    public static void LevelUpUserRebirth()
    {
        if (BData.listLockRelic.Count == 0 && BData.listLockRoom.Count == 0 && BData.listLockMonster.Count == 0) return;
        nUserRebirthExp -= CalcNeedExpUserRebirth(nUserRebirthLv);
        nUserRebirthLv++;
    }
    #endregion

    /// <summary>
    /// Stops at the maximum level for the current Mawang. As with the other level-up methods,
    /// experience sufficiency is left to the caller.
    /// </summary>
    public static void LevelUpMawangRebirth(PlayerRebirthData data)
    {
        if (data.nRebirthLv == GetMawangMaxLevel(GC.current.eMawang)) return;

        data.nExp -= CalcNeedExpMawangRebirth(data.nRebirthLv);
        data.nRebirthLv++;
    }

    /// <summary>
    /// Has no cap and no experience check; the subtraction order matches the other level-up
    /// methods.
    /// </summary>
    public static void LevelUpBeyond()
    {
        uUserBeyondExp -= CalcNeedExpBeyond(nUserBeyondLv);
        nUserBeyondLv++;
    }

    /// <summary>
    /// Spends experience one level at a time. The base nExp &gt; 0 guard keeps a room with zero
    /// cost from looping forever. Levels clamp at 99998 with experience zeroed. It returns true if
    /// any level was gained or the clamp applied.
    /// </summary>
    public static bool AutoLevelUpRoom(PlayerAreaData data)
    {
        bool bLevelUp = false;

        while (BData.GetRoom(data.eRoomID).nExp > 0 && data.nNewExp >= CalcNeedExpRoom(data.eRoomID, data.nLevel))
        {
            LevelUpPlayerRoom(data);
            bLevelUp = true;
        }

        if (data.nLevel >= 99998)
        {
            data.nNewExp = 0;
            data.nLevel = 99998;
            bLevelUp = true;
        }

        // After a level change, refreshes the anti-cheat key of the stored level.
        if (bLevelUp) data.nLevel.RandomizeCryptoKey();  

        return bLevelUp;
    }

    /// <summary>
    /// A monster counts as the Mawang if it is current.dataMW or its unit type is eMawang. During
    /// the eCareMawang challenge the Mawang is held at level 0 with no experience. Otherwise the
    /// current HP share is kept across level changes: at 50 of 100 HP, a new maximum of 150 gives
    /// 75.
    /// </summary>
    public static bool AutoLevelUpMonster(PlayerMonsterData data, bool bLearn = true)
    {
        bool bLevelUp = false;

        bool bMawang = data == GC.current.dataMW || (BData.GetUnit(data.sID).eUnitType == UnitType.eMawang);

        float fAccumHP = 0;
        float fMaxAccumHP = 0;
        float fAccumRate = 0;

        int nPreLevel = data.nLevel;

        if (isPlayingChallenge(ChallengeBattleKey.eCareMawang) && bMawang)
        {
            data.nLevel = 0;
            data.nNewExp = 0;
            return bLevelUp;
        }

        if (bMawang)
        {
            fAccumHP = GC.current.fMWHP;
            fMaxAccumHP = statMW.fCalcHP;

            // The rate is 0 if either value is 0, so the HP becomes 0 after a maximum HP change.
            fAccumRate = fAccumHP > 0 && fMaxAccumHP > 0 ? fAccumHP / fMaxAccumHP : 0;
        }

        // Leveling stops at 99998 even with experience left; the clamp below then zeroes that
        // experience.
        while (data.nLevel < 99998 && data.nNewExp >= CalcNeedExpMonster(data.nLevel, data.byGrade))
        {
            GC.LevelUpPlayerMonster(data, bLearn);
            bLevelUp = true;
        }

        if (data.nLevel >= 99998)
        {
            data.nNewExp = 0;
            data.nLevel = 99998;
            bLevelUp = true;
        }

        if(bMawang && nPreLevel != data.nLevel)
        {
            float fNextMaxHP = statMW.fCalcHP;

            // statMW.fCalcHP is read again after leveling. HP and the displayed stats are updated
            // only when it differs.
            if (fMaxAccumHP != fNextMaxHP)
            {
                GC.current.fMWHP = fNextMaxHP * fAccumRate;

                if (pageDefence.obj != null)
                {
                    if (pageDefence.obj.MWUnit != null)
                    {
                        pageDefence.obj.MWUnit.GetStat();
                        pageDefence.obj.MWUnit.RefreshStat();
                    }

                    pageDefence.obj.bRefreshTopbar = true;
                }
            }
        }

        if (bLevelUp) data.nLevel.RandomizeCryptoKey();  

        return bLevelUp;
    }

    /// <summary>
    /// Subtracts the cost at the current level before incrementing, so each level is charged at its
    /// own cost.
    /// </summary>
    public static void LevelUpPlayerRoom(PlayerAreaData data)
    {
        data.nNewExp -= CalcNeedExpRoom(data.eRoomID, data.nLevel);
        data.nLevel++;
    }

    public static void LevelUpPlayerMonster(PlayerMonsterData data, bool bLearn = true)
    {
        data.nNewExp -= CalcNeedExpMonster(data.nLevel, data.byGrade);
        data.nLevel++;

        if (!bLearn) return;
        // Monsters still being built by GetNewPlayerMonsterData have uID 0 until
        // CreateNewPlayerMonster runs, so their starting levels record no level-up bonus.
        if (data.uID == 0) return; // 맨처음 몬스터일 경우 제외.

        // Monsters with fewer than 3 skills draw from eRandomLevelUpKey; others use the variant
        // without skills. Keys that fall in the enum range eStat_MagicAttack through
        // eStat_MagicAttackDriven also teach a skill. dictLevelUp counts how often each key was
        // drawn.
        LevelUpKey eKey = data.listSkill.Count < 3 ? GC.eRandomLevelUpKey : GC.eRandomLevelUpKeyNoSkill;

        if(eKey >= LevelUpKey.eStat_MagicAttack && eKey <= LevelUpKey.eStat_MagicAttackDriven)
        {
            LearnSkill(data);
        }

        if (!data.dictLevelUp.ContainsKey(eKey)) data.dictLevelUp.Add(eKey, 0);
        data.dictLevelUp[eKey]++;
    }

    /// <summary>
    /// Removes skills the monster already owns from GC.listPossibleSkill, then adds one random
    /// remaining skill. Nothing is added when every skill is already owned.
    /// </summary>
    public static void LearnSkill(PlayerMonsterData data)
    {
        List<SkillKey> list = GC.listPossibleSkill;

        for (int i=0; i<data.listSkill.Count; i++)
        {
            list.Remove(data.listSkill[i]);
        }

        if (list.Count == 0) return;

        data.listSkill.Add(list[GC.GetRandom(0, list.Count)]);
    }
    #endregion


    #region Set BluePrint
    /// <summary>
    /// Adds an area at the given grid cell with an ID from the eBluePrintUID counter and returns
    /// that ID. The room defaults to empty.
    /// </summary>
    public static long SetAreaBlueprint(int nGridX, int nGridY, RoomKey eRoomKey = RoomKey.eNone)
    {
        PlayerAreaData p = new PlayerAreaData();

        p.uID = AddLong(ValueKey.eBluePrintUID);

        p.nGridX = nGridX;
        p.nGridY = nGridY;
        p.eRoomID = eRoomKey;

        current.dictAreaBlueprint.Add(p.uID, p);

        return p.uID;
    }

    /// <summary>
    /// Collects the IDs of areas whose room type matches, in dictionary value order.
    /// </summary>
    public static List<long> GetAreaByRoomType(RoomType eType)
    {
        List<PlayerAreaData> l = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        List<long> list = new List<long>();

        for(int i=0; i<l.Count; i++)
        {
            if(BData.GetRoom(l[i].eRoomID).eRoomType.Equals(eType))
            {
                list.Add(l[i].uID);
            }
        }

        return list;
    }

    /// <summary>
    /// Adds one column on the right. It finds the largest X and every distinct Y among the
    /// non-eDarkRoad areas, then adds an empty area at X+1 for each Y. The eDarkRoad area moves to
    /// X+2 so it stays past the last column. With columns 0 to 3 and rows 0 and 1, it adds (4,0)
    /// and (4,1), and eDarkRoad moves to x=5. Nothing happens at nMaxDungeonX or during the
    /// ePoorTenant challenge.
    /// </summary>
    public static void PlayerDungeonExpand()
    {
        if (isPlayingChallenge(ChallengeBattleKey.ePoorTenant)) return;

        List<int> listGridY = new List<int>();

        int nMaxGridX = 0;
        long uBeginRoom = 0;

        List<PlayerAreaData> l = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i].eRoomID.Equals(RoomKey.eDarkRoad))
            {
                uBeginRoom = l[i].uID;
            } else
            {
                if (nMaxGridX < l[i].nGridX)
                {
                    nMaxGridX = l[i].nGridX;
                }

                if (!listGridY.Contains(l[i].nGridY))
                {
                    listGridY.Add(l[i].nGridY);
                }
            }
        }

        if (nMaxGridX == nMaxDungeonX) return;

        for (int i = 0; i < listGridY.Count; i++)
        {
            SetAreaBlueprint(nMaxGridX + 1, listGridY[i]);
        }

        PlayerAreaData p = GetPlayerAreaData(uBeginRoom);
        p.nGridX = nMaxGridX + 2;
        current.dictAreaBlueprint[uBeginRoom] = p;

        if(pageDefence.obj != null)
        {
            pageDefence.obj.RefreshDungeon(true);
        }
    }

    /// <summary>
    /// Adds one row above or below. The sign of nSize picks the direction: a negative value tracks
    /// the smallest Y, a positive one the largest, both starting from 0. An empty area is added at
    /// that Y plus nSize for each X in use. The eDarkRoad area is left out of the scan and not
    /// moved. For rows -1 to 2 with nSize 1, row 3 is added.
    /// </summary>
    public static void PlayerDungeonExpandVertical(int nSize)
    {
        if (isPlayingChallenge(ChallengeBattleKey.ePoorTenant)) return;

        List<int> listGridX = new List<int>();

        int nMaxGridY = 0; //최대 혹은 최소
        long uBeginRoom = 0;

        List<PlayerAreaData> l = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
        for (int i = 0; i < l.Count; i++)
        {
            if (l[i].eRoomID.Equals(RoomKey.eDarkRoad))
            {
                uBeginRoom = l[i].uID;
            }
            else
            {
                if (nSize < 0)
                {
                    if (nMaxGridY > l[i].nGridY)
                    {
                        nMaxGridY = l[i].nGridY;
                    }
                } else
                {
                    if (nMaxGridY < l[i].nGridY)
                    {
                        nMaxGridY = l[i].nGridY;
                    }
                }

                if (!listGridX.Contains(l[i].nGridX))
                {
                    listGridX.Add(l[i].nGridX);
                }
            }
        }

        // A positive nSize stops at nMaxDungeonY; any other value stops at nMinDungeonY.
        if (nMaxGridY == (nSize > 0 ? nMaxDungeonY : nMinDungeonY)) return;

        for (int i = 0; i < listGridX.Count; i++)
        {
            SetAreaBlueprint(listGridX[i], nMaxGridY + nSize);
        }

        if (pageDefence.obj != null)
        {
            pageDefence.obj.RefreshDungeon(true);
        }
    }
    #endregion

    #region Set Value
    /// <summary>
    /// Reads the persisted value and writes back the sum. The ID counters rely on this: a counter
    /// at 41 returns 42, which becomes the new ID.
    /// </summary>
    public static int AddInt(ValueKey eKey, int nValue = 1)
    {
        return SetInt(eKey, GetInt(eKey) + nValue);
    }

    /// <summary>
    /// Mirrors the value into dictIntValues and ObscuredPrefs under "CryptInt" plus the enum name.
    /// Only the prefs copy is read back by GetInt.
    /// </summary>
    public static int SetInt(ValueKey eKey, int nValue)
    {
        if (!current.dictIntValues.ContainsKey(eKey)) current.dictIntValues.Add(eKey, 0);
        current.dictIntValues[eKey] = nValue;
        current.dictIntValues[eKey].RandomizeCryptoKey();
        ObscuredPrefs.SetInt("CryptInt" + eKey.ToString(), nValue);
        return nValue;
    }

    public static int GetInt(ValueKey eKey)
    {
        return ObscuredPrefs.GetInt("CryptInt" + eKey.ToString());
    }

    /// <summary>
    /// Unlike the int, long and float values, bools live only in memory and default to false.
    /// </summary>
    public static bool GetBool(ValueKey eKey)
    {
        if (current.dictBoolValues.ContainsKey(eKey)) return current.dictBoolValues[eKey];
        return false;
    }

    public static bool SetBool(ValueKey eKey, bool bBool)
    {
        if (!current.dictBoolValues.ContainsKey(eKey)) current.dictBoolValues.Add(eKey, false);
        current.dictBoolValues[eKey] = bBool;
        return bBool;
    }

    public static long AddLong(ValueKey eKey, long uValue = 1L)
    {
        return SetLong(eKey, GetLong(eKey) + uValue);
    }

    /// <summary>
    /// Stores the value in memory and in ObscuredPrefs under "CryptLong" plus the enum name;
    /// GetLong reads only the prefs copy.
    /// </summary>
    public static long SetLong(ValueKey eKey, long uValue)
    {
        if (!current.dictLongValues.ContainsKey(eKey)) current.dictLongValues.Add(eKey, 0L);
        current.dictLongValues[eKey] = uValue;
        current.dictLongValues[eKey].RandomizeCryptoKey();
        ObscuredPrefs.SetLong("CryptLong" + eKey.ToString(), uValue);
        return uValue;
    }

    public static long GetLong(ValueKey eKey)
    {
        return ObscuredPrefs.GetLong("CryptLong" + eKey.ToString());
    }

    public static float AddFloat(ValueKey eKey, float fValue)
    {
        return SetFloat(eKey, GetFloat(eKey) + fValue);
    }

    /// <summary>
    /// Stores the value in memory and in ObscuredPrefs under "CryptFloat" plus the enum name;
    /// GetFloat reads only the prefs copy.
    /// </summary>
    public static float SetFloat(ValueKey eKey, float fValue)
    {
        if (!current.dictFloatValues.ContainsKey(eKey)) current.dictFloatValues.Add(eKey, 0f);
        current.dictFloatValues[eKey] = fValue;
        current.dictFloatValues[eKey].RandomizeCryptoKey();
        ObscuredPrefs.SetFloat("CryptFloat" + eKey.ToString(), fValue);
        return fValue;
    }

    public static float GetFloat(ValueKey eKey)
    {
        return ObscuredPrefs.GetFloat("CryptFloat" + eKey.ToString());
    }

    /// <summary>
    /// Replaces only an existing entry; an unknown uID is neither added nor reported.
    /// </summary>
    public static void SetPlayerMonsterData(PlayerMonsterData data)
    {
        if (current.dictMonster.ContainsKey(data.uID))
        {
            current.dictMonster[data.uID] = data;
        }
    }
    #endregion

    #region Rebirth Store

    /// <summary>
    /// Returns 0 for keys with no factor entry, so callers can add or subtract the result without
    /// checking.
    /// </summary>
    public static float GetRebirthStoreFactor(ValueKey eKey)
    {
        if (!dictRebirthStoreFactor.ContainsKey(eKey)) return 0f;
        return dictRebirthStoreFactor[eKey];
    }

    /// <summary>
    /// Reads the total from the stored dictionary, or returns 0 when the key is absent.
    /// </summary>
    public static int GetRebirthStoreTotalBuyCnt(ValueKey eKey)
    {
        if (dictRebirthStoreTotalBuyCount.ContainsKey(eKey)) return dictRebirthStoreTotalBuyCount[eKey];
        return 0;
    }

    /// <summary>
    /// Recomputes the total for eKey by summing its detail count over every purchased store entry.
    /// </summary>
    public static int CalcRebirthStoreTotalBuyCnt(ValueKey eKey)
    {
        int nCnt = 0;

        List<PlayerRebirthStoreData> l = new List<PlayerRebirthStoreData>(GC.current.dictRebirthStore.Values);

        for (int i = 0; i < l.Count; i++)
        {
            nCnt += GC.GetPlayerRebirthStoreDetailCnt(l[i].eKey, eKey);
        }

        return nCnt;
    }

    public static bool CheckBuyRebirthStoreItem(ValueKey eKey)
    {
        return GetRebirthStoreTotalBuyCnt(eKey) > 0;
    }

    /// <summary>
    /// Creates the store entry on the first purchase, then adds nCnt. It saves the player data,
    /// calls BData.RefreshGameData, and flags the title page to reload its rebirth factors.
    /// </summary>
    public static void BuyRebirthStore(ValueKey eKey, int nCnt)
    {
        PlayerRebirthStoreData pData;

        if(GC.current.dictRebirthStore.ContainsKey(eKey))
        {
            pData = GC.current.dictRebirthStore[eKey];
        } else
        {
            pData = new PlayerRebirthStoreData();

            pData.eKey = eKey;

            GC.current.dictRebirthStore.Add(eKey, pData);
        }

        pData.nBuyCnt += nCnt;

        SaveManager.PlayerDataSave();
        BData.RefreshGameData();

        if (pageTitle.obj != null)
        {
            pageTitle.obj.bRefreshRebirthFactor = true;
            pageTitle.obj.InitState();
        }
    }

    /// <summary>
    /// Unknown keys are ignored. The entry is dropped once its count reaches zero or below. Unlike
    /// BuyRebirthStore, this does not save or refresh anything.
    /// </summary>
    public static void RemoveBuyRebirthStore(ValueKey eKey, int nCnt)
    {
        PlayerRebirthStoreData pData;

        if (GC.current.dictRebirthStore.ContainsKey(eKey))
        {
            pData = GC.current.dictRebirthStore[eKey];
        }
        else
        {
            return;
        }

        pData.nBuyCnt -= nCnt;

        if(pData.nBuyCnt <= 0)
        {
            GC.current.dictRebirthStore.Remove(eKey);
        }
    }
    #endregion
}
