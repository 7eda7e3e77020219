/*
 * Combines monsters: two materials become a new random monster, one monster feeds another, or a
 * monster feeds the demon lord held in current.dataMW. Also attaches equipment, totals the
 * experience spent on rooms and monsters, seeds randomness, caches difficulty values and keeps the
 * player's unlock lists. Every random pick goes through GetRandom, which reads Unity's global
 * Random state, so a SetRandomSeed call fixes what the draws after it return. The Simulate methods
 * build their result on a copy or a fresh record, and the commit methods then store it, remove the
 * materials, bump counters and refresh the defence page. Carried-over experience comes from
 * GetAccuMonExp or GetAccuRoomExp, which add purchase cost and upgrade bonus to the experience
 * spent on levels.
 */
using System.Collections.Generic;
using UnityEngine;
using CALMENO;

#pragma warning disable 649

public partial class GC : MonoBehaviour
{
	#region 몬스터 합성

	/// <summary>
	/// Keeps dataStan and feeds it the other of the first two materials; any further list entries
	/// are ignored. The result is a copy of dataStan that has gained the eaten monster's
	/// accumulated experience times fUnitComposeExp and been levelled. If it then has fewer than
	/// five skills, it also gains one random learned skill of the eaten monster that it does not
	/// already have.
	/// </summary>
	public static PlayerMonsterData UnitNewCompose(PlayerMonsterData dataStan, List<PlayerMonsterData> listMaterial)
	{
		PlayerMonsterData dataMaterial1 = listMaterial[0];
		PlayerMonsterData dataMaterial2 = listMaterial[1];

		long nExp = 0; // 경험치

		UnitData dataUnit1 = BData.GetUnit(dataMaterial1.sID);
		UnitData dataUnit2 = BData.GetUnit(dataMaterial2.sID);

		// These are working copies, so the Remove calls below never change the materials' own
		// skill lists.
		List<SkillKey> listSkill1 = new List<SkillKey>();
		List<SkillKey> listSkill2 = new List<SkillKey>();

		listSkill1.AddRange(dataMaterial1.listSkill);
		listSkill2.AddRange(dataMaterial2.listSkill);

		// Removing the unit's starting skills leaves only skills the monster learned later, and
		// only those can be inherited. List.Remove drops just the first match for each starting
		// skill.
		for(int i = 0; i < dataUnit1.listStartSkill.Count; i++)
		{
			listSkill1.Remove(dataUnit1.listStartSkill[i]);
		}

		for (int i = 0; i < dataUnit2.listStartSkill.Count; i++)
		{
			listSkill2.Remove(dataUnit2.listStartSkill[i]);
		}

		PlayerMonsterData dataEatMon = null;

		// When material1 is not the kept monster, material1 is the one eaten.
		if (dataMaterial1.uID == dataStan.uID)
			dataEatMon = dataMaterial2;
		else
			dataEatMon = dataMaterial1;

		// Seeding with the kept monster's uID makes the skill draw below repeat for the same
		// monster under the same day and key.
		SetRandomSeed(RandomKey.eComposeUnit, (int)dataStan.uID);

		nExp = (long)(GetAccuMonExp(dataEatMon) * fUnitComposeExp);

		dataStan = dataStan.copy;

		dataStan.nNewExp += nExp;

		AutoLevelUpMonster(dataStan, true);

		if(dataStan.listSkill.Count < 5 )
		{
			// Picks the learned-skill list of whichever material is not the kept monster, matched
			// by uID.
			List<SkillKey> listEatMonSkill = dataMaterial1.uID == dataStan.uID ? listSkill2 : dataMaterial2.uID == dataStan.uID ? listSkill1 : null;

			// Removing skills the kept monster already owns means the added skill is never a
			// duplicate.
			for(int i = 0; i < dataStan.listSkill.Count; i++)
			{
				listEatMonSkill.Remove(dataStan.listSkill[i]);
			}

			if(listEatMonSkill.Count > 0)
			{
				// The integer Random.Range excludes its upper bound, so the index runs from 0 to
				// Count - 1.
				dataStan.listSkill.Add(listEatMonSkill[GetRandom(0, listEatMonSkill.Count)]);
			}
		}

		return dataStan;
	}

	/// <summary>
	/// Builds a new monster from the first two materials without changing any player state; this
	/// method sets no seed, so its draws follow the current Random state. The grade, the unit of
	/// that grade and the inherited skills are all drawn at random, and the experience pools both
	/// materials.
	/// </summary>
	public static PlayerMonsterData SimulateUnitCompose(List<PlayerMonsterData> listMaterial)
	{
		PlayerMonsterData dataMaterial1 = listMaterial[0];
		PlayerMonsterData dataMaterial2 = listMaterial[1];

		short sID = 0; // 스탠다드 ID
		int nDefencePoint = 0; // 방어포인트
		List<SkillKey> listMon = new List<SkillKey>(); // 스킬리스트
		long nExp = 0; // 경험치

		UnitData dataUnit1 = BData.GetUnit(dataMaterial1.sID);
		UnitData dataUnit2 = BData.GetUnit(dataMaterial2.sID);

		List<SkillKey> listSkill1 = new List<SkillKey>();
		List<SkillKey> listSkill2 = new List<SkillKey>();

		listSkill1.AddRange(dataMaterial1.listSkill);
		listSkill2.AddRange(dataMaterial2.listSkill);

		for (int i = 0; i < dataUnit1.listStartSkill.Count; i++)
		{
			listSkill1.Remove(dataUnit1.listStartSkill[i]);
		}

		for (int i = 0; i < dataUnit2.listStartSkill.Count; i++)
		{
			listSkill2.Remove(dataUnit2.listStartSkill[i]);
		}

		int nMinGrade = Mathf.Min(dataMaterial1.byGrade, dataMaterial2.byGrade);
		int nMaxGrade = Mathf.Max(dataMaterial1.byGrade, dataMaterial2.byGrade);

		// The grade is drawn from [max(maxGrade, minGrade + 1), maxGrade + 3) and capped at 4.
		// Grades 1 and 2 give the range [2, 5), so 2, 3 or 4. Grades 2 and 2 give [3, 5). Grades 4
		// and 4 give [5, 7), which the cap turns into 4.
		nDefencePoint = Mathf.Min(4, GetRandom(Mathf.Max(nMaxGrade, nMinGrade + 1), nMaxGrade + 3));

		List<UnitData> listUnit = BData.GetMonsterByGrade(0, (byte)nDefencePoint);
		UnitData pickUnit = listUnit[GetRandom(0, listUnit.Count)];

		sID = pickUnit.sID;
		// The new monster starts with all the starting skills of the picked unit, plus at most one
		// learned skill from each material.
		listMon.AddRange(pickUnit.listStartSkill);

		if (listSkill1.Count > 0)
		{
			listMon.Add(listSkill1[GetRandom(0, listSkill1.Count)]);
		}

		// Clearing listMon's skills out of material2's pool keeps the second inherited skill from
		// repeating a starting skill or the first pick.
		for(int i = 0; i < listMon.Count; i++)
		{
			listSkill2.Remove(listMon[i]);
		}

		if(listSkill2.Count > 0)
		{
			listMon.Add(listSkill2[GetRandom(0, listSkill2.Count)]);
		}

		// Example: accumulated experience of 1000 and 600 with fUnitComposeExp 0.5 gives 800. Day
		// 10 adds 500, giving 1300. A relic value of 0.2 then raises it to 1560.
		nExp = (long)((GetAccuMonExp(dataMaterial1) + GetAccuMonExp(dataMaterial2)) * fUnitComposeExp);

		nExp += (int)nRefDay * 50;

		if(CheckRelic(RelicKey.eMonsterNest))
		{
			nExp = (long)(nExp * (1 + GetRelicValue01(RelicKey.eMonsterNest)));
		}

		return GetNewPlayerMonsterData( sID , 0, nDefencePoint, listMon, nExp, false);
	}

	/// <summary>
	/// Commits a two-material composition once CheckComposeMaterial approves the list. The stored
	/// monster is fetched again by uID, so the result screen shows the registered instance. The
	/// materials are removed after the simulation has read them, and the removed objects are still
	/// passed to the display.
	/// </summary>
	public static void UnitCompose(List<PlayerMonsterData> listUnits)
	{
		if (!CheckComposeMaterial(listUnits)) return;

		PlayerMonsterData dataMaterial1 = listUnits[0];
		PlayerMonsterData dataMaterial2 = listUnits[1];

		PlayerMonsterData dataSimul = SimulateUnitCompose(new List<PlayerMonsterData>() { dataMaterial1, dataMaterial2 });
		PlayerMonsterData dataSimulGet = null;

		long uID = CreateNewPlayerMonster(dataSimul).uID;
		dataSimulGet = GetPlayerMonster(uID);

		RemovePlayerMonster(dataMaterial1.uID, false, true);
		RemovePlayerMonster(dataMaterial2.uID, false, true);

		AddLong(ValueKey.eMonsterCompose, 1);

		pageDefence.obj.ShowCombineMonsters(new PlayerMonsterData[] { dataMaterial1, dataMaterial2 }, dataSimulGet);

		current.bFinishMonsterCompose = true;

		// The player data is saved here only when the current task card is the dealer.
		if (GetTaskCard(nNowTaskTreeX, nNowTaskTreeY) == TaskKey.eDealer)
		{
			SaveManager.PlayerDataSave();
		}
	}

	#endregion

	#region 마왕 합성

	/// <summary>
	/// Returns a levelled copy of current.dataMW that has taken the material's accumulated
	/// experience times fMWComposeExp. If the copy has fewer than five skills, it also takes one
	/// random learned skill of the material that it does not already own. A null material returns
	/// null.
	/// </summary>
	public static PlayerMonsterData SimulateMWCompose(PlayerMonsterData dataMaterial)
	{
		if(dataMaterial == null)
		{
			return null;
		}

		PlayerMonsterData dataMW = current.dataMW.copy;

		UnitData dataUnit = BData.GetUnit(dataMaterial.sID);

		long nExp = (long)(GetAccuMonExp(dataMaterial) * fMWComposeExp);

		dataMW.nNewExp += nExp;

		AutoLevelUpMonster(dataMW, false);

		if (dataMW.listSkill.Count < 5)
		{
			List<SkillKey> listMaterialMonSkill = new List<SkillKey>();

			// Skips starting skills, skills the demon lord already has and repeats, so each
			// candidate appears once.
			for (int i = 0; i < dataMaterial.listSkill.Count; i++)
			{
				if (dataUnit.listStartSkill.Contains(dataMaterial.listSkill[i]))
				{
					continue;
				}

				if (dataMW.listSkill.Contains(dataMaterial.listSkill[i]))
				{
					continue;
				}

				if (listMaterialMonSkill.Contains(dataMaterial.listSkill[i]))
				{
					continue;
				}

				listMaterialMonSkill.Add(dataMaterial.listSkill[i]);
			}

			// The seed is set from the material's uID just before the draw, so the same material
			// gives the same skill under the same day and key.
			SetRandomSeed(RandomKey.eComposeMW, (int)dataMaterial.uID);

			if (listMaterialMonSkill.Count > 0)
			{
				dataMW.listSkill.Add(listMaterialMonSkill[GetRandom(0, listMaterialMonSkill.Count)]);
			}
		}

		return dataMW;
	}

	/// <summary>
	/// Replaces current.dataMW with the simulated result, keeping the copy dataMW_sub as the before
	/// state for the result screen. Only listUnits[0] gives experience, but every unit in the list
	/// is removed.
	/// </summary>
	public static void MWCompose(List<PlayerMonsterData> listUnits)
	{
		PlayerMonsterData dataMW = current.dataMW;

		PlayerMonsterData dataMaterial = listUnits[0];
		PlayerMonsterData dataMW_sub = dataMW.copy;

		dataMW = SimulateMWCompose(dataMaterial);

		current.dataMW = dataMW;

		// Only the first nMWComposeBonusCount compositions add bonus stat, each adding 0.005 +
		// grade × 0.001; a grade 3 material adds 0.008.
		if (GetInt(ValueKey.eMWBonusComposeCount) < nMWComposeBonusCount)
		{
			AddInt(ValueKey.eMWBonusComposeCount, 1);

			AddFloat(ValueKey.eMWComposeBonusStat, 0.005f + dataMaterial.byGrade * 0.001f);
		}

		for (int i = 0; i < listUnits.Count; i++)
		{
			RemovePlayerMonster(listUnits[i].uID, false, true);
		}

		AddLong(ValueKey.eMWRein, 1);

		if (pageDefence.obj != null)
		{
			pageDefence.obj.ShowCombineMonsters(new PlayerMonsterData[] { dataMaterial, dataMW_sub }, dataMW);
		}

		// Any composition fails the quest that requires never upgrading the demon lord.
		SetQuestFail(QuestType.eNoMWUpgradeSurvival);
	}

	#endregion

	#region 몬스터에게 장비 달기

	/// <summary>
	/// Replaces the monster's equipment list with the single item given. For the demon lord,
	/// current HP keeps its ratio to max HP. Example: 50 of 100 HP, and new gear raising max HP to
	/// 120, leaves 60. If HP or max HP was 0, the ratio is 0, so any change in max HP sets HP to 0.
	/// </summary>
	public static PlayerMonsterData AddMonsterEquipment(PlayerMonsterData data, PlayerEquipmentData dataEquip)
	{
		float nTempHP = 0;
		float nMaxMWHP = 0;
		float nPercent = 0;

		// The demon lord is matched either by reference to current.dataMW or by a unit type of
		// eMawang.
		bool bPlayer = data == current.dataMW || BData.GetUnit(data.sID).eUnitType == UnitType.eMawang;

		if(bPlayer)
		{
			nTempHP = current.fMWHP;
			nMaxMWHP = statMW.fCalcHP;

			nPercent = nTempHP > 0 && nMaxMWHP > 0 ? nTempHP / nMaxMWHP : 0;
		}

		//add and remove equipment
		data.listNewEquipment.Clear();
		data.listNewEquipment.Add(dataEquip);

		//current HP setting
		if (bPlayer)
		{
			// statMW.fCalcHP is read again after the equipment change, and HP is rescaled only
			// when that value differs from the one read before.
			float nRefreshMaxHP = statMW.fCalcHP;

			if (nRefreshMaxHP != nMaxMWHP)
			{
				current.fMWHP = nRefreshMaxHP * nPercent;
			}

			if (pageDefence.obj != null)
			{
				if(pageDefence.obj.MWUnit != null)
				{
					pageDefence.obj.MWUnit.GetStat();
					pageDefence.obj.MWUnit.RefreshStat();
				}

				pageDefence.obj.bRefreshTopbar = true;
			}
		}

		AddItemLog(ItemType.eEquipment, dataEquip.sID);

		AddLong(ValueKey.eGetMonEquipment, 1);

		return data;
	}

	#endregion

	#region 방계산

	/// <summary>
	/// Returns the total experience a room represents: leftover nNewExp, plus CalcNeedExpRoom for
	/// each level 0 to nLevel - 1, plus the build cost, plus 500 if upgraded. For grade 2, the
	/// build cost is 100 + 100 × 3 = 400. A null room gives 0.
	/// </summary>
	public static long GetAccuRoomExp(PlayerAreaData data)
	{
		if (data == null)
			return 0;

		long nResult = data.nNewExp;

		for (int i = 0; i < data.nLevel; i++)
		{
			nResult += CalcNeedExpRoom(data.eRoomID, i);
		}

		long nGrade = BData.GetRoom(data.eRoomID).byGrade;

		nResult += 100 + 100 * (1 + nGrade); //"방"을 만드는 데 필요한 비용

		if (data.bRoomUpgrade)
		{
			nResult += 500; // 업그레이드
		}

		return nResult;
	}

	#endregion

	#region 몬스터 계산

	/// <summary>
	/// Computes the same total for a monster, using its own byGrade. Grade 1 at level 0 with 50
	/// leftover experience and no upgrade gives 50 + 300 = 350.
	/// </summary>
	public static long GetAccuMonExp(PlayerMonsterData data)
	{
		if (data == null)
			return 0;

		long nResult = data.nNewExp;

		for (int i = 0; i < data.nLevel; i++)
		{
			nResult += CalcNeedExpMonster(i, data.byGrade);
		}

		long nGrade = data.byGrade;

		nResult += 100 + 100 * (1 + nGrade); //몬스터를 구매하는 데 필요한 비용

		if (data.bUpgrade)
		{
			nResult += 500; // 업그레이드
		}

		return nResult;
	}

	#endregion

	#region 마왕 부활

	/// <summary>
	/// Rebuilds listMWRebirth from the table entries that belong to the current demon lord and have
	/// nLv at most the rebirth level + 1. At rebirth level 2, entries up to level 3 are included.
	/// CheckMWRebirth reads this list, so it reflects the last refresh.
	/// </summary>
	public static void RefreshMWRebirth()
	{
		List<MWRebirthCharData> listData = new List<MWRebirthCharData>(BData.dictMWRebirthChar.Values);

		int nDestinyTreeLv = dataRebirth.nRebirthLv;

		int nLockLv = nDestinyTreeLv + 1;

		listMWRebirth.Clear();

		for (int i = 0; i < listData.Count; i++)
		{
			if (listData[i].eMawang != current.eMawang)
			{
				continue;
			}

			if (listData[i].nLv > nLockLv)
			{
				continue;
			}

			listMWRebirth.Add(listData[i].eID);
		}
	}

	public static bool CheckMWRebirth(MWRebirthKey eID)
	{
		return listMWRebirth.Contains(eID);
	}

	public static float GetMWRebirthValue(MWRebirthKey eID)
	{
		MWRebirthCharData dataRebirthChar = BData.GetMWRebirthChar(eID);
		return dataRebirthChar.fValue01;
	}

	public static int GetMWRebirthValueToInt(MWRebirthKey eID)
	{
		return Mathf.RoundToInt(GetMWRebirthValue(eID));
	}

	public static float GetMWRebirthValue2(MWRebirthKey eID)
	{
		MWRebirthCharData dataRebirthChar = BData.GetMWRebirthChar(eID);
		return dataRebirthChar.fValue02;
	}

	public static int GetMWRebirthValue2ToInt(MWRebirthKey eID)
	{
		return Mathf.RoundToInt(GetMWRebirthValue2(eID));
	}

	/// <summary>
	/// Each buff placeholder becomes that buff's localized name wrapped in white color tags. Each
	/// power placeholder becomes the UI0124 label, a colon and the power name, in quotes. The value
	/// tokens are then filled in: N0 prints with no decimals and P0 as a percentage, so 0.15 shows
	/// as 15 percent. [V2LV] becomes the UI0266 string with its own [V1] set to fValue02.
	/// </summary>
	public static string GetMWRebirthDesc(MWRebirthKey eID)
	{
		MWRebirthCharData data = BData.GetMWRebirthChar(eID);

		string strDesc = data.strDesc;

		List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);

		for (int i = 0; i < listBuff.Count; i++)
		{
			strDesc = strDesc.Replace(listBuff[i].strReplace, "<color='white'>" + BData.GetStrings(listBuff[i].strName) + "</color>");
		}

		List<PowerData> listPower = new List<PowerData>(BData.dictPower.Values);

		for (int i = 0; i < listPower.Count; i++)
		{
			strDesc = strDesc.Replace(listPower[i].strReplace, "<color='white'>'" + BData.GetStrings("UI0124") + " : " + BData.GetStrings(listPower[i].strName) + "'</color>");
		}


		return strDesc.Replace("[V1]", data.fValue01.ToString("N0")).Replace("[V1P]", data.fValue01.ToString("P0")).Replace("[V2P]", data.fValue02.ToString("P0")).Replace("[V2]", data.fValue02.ToString("N0")).Replace("[V2LV]", BData.GetStrings("UI0266").Replace("[V1]", data.fValue02.ToString()));
	}

	#endregion

	#region Random Seed

	private static int nRandomSeedKey
	{
		get
		{
			return GetInt(ValueKey.eRandomKey);
		}
	}

    private static long uRandomRebirthStoreSeedKey
    {
        get
        {
            return GetLong(ValueKey.eRandomRebirthStoreKey);
        }
    }

    public static void SetRandomSeed(RandomKey eAct = RandomKey.eNone, int nFac = 0)
	{
		Random.InitState(GetRandomSeed(eAct, nFac));
	}

	/// <summary>
	/// The rebirth store unlock is seeded only from its stored long key plus nFac, so it does not
	/// depend on the day. Every other action uses nDay × 100 + stored key + 5 × action + nFac. With
	/// day 3, key 7, an action value of 2 and nFac 10, that gives 300 + 7 + 10 + 10 = 327.
	/// </summary>
	private static int GetRandomSeed(RandomKey eAct = RandomKey.eNone, int nFac = 0)
	{
        if (eAct == RandomKey.eRebirthStoreUnlock)
        {
            return (int)(uRandomRebirthStoreSeedKey + nFac);
        }

        return nDay * 100 + nRandomSeedKey + 5 * (int)eAct + nFac;
	}

	/// <summary>
	/// The integer overload excludes nMax; the float overload below includes it.
	/// </summary>
	public static int GetRandom(int nMin, int nMax)
	{
		return Random.Range(nMin, nMax);
	}

	public static float GetRandom(float nMin, float nMax)
	{
		return Random.Range(nMin, nMax);
	}

	#endregion

	#region 스킬 등급

	/// <summary>
	/// Grades 1 through 5 map to C, B, A, S and SS; any other value, including 0 and negatives,
	/// gives D.
	/// </summary>
	public static string GetSkillGrade(int nGrade)
	{
		switch (nGrade)
		{
			case 1:
				return "C";
			case 2:
				return "B";
			case 3:
				return "A";
			case 4:
				return "S";
			case 5:
				return "SS";
            default:
                break;
		}

		return "D";
	}

	#endregion

	#region 난이도
    /// <summary>
    /// The value is computed once per level and cached. A level counts only if its type matches the
    /// type of the current nDifficult and it is not above nDifficult; otherwise it gets 0. Cached
    /// entries are never recalculated here when nDifficult changes.
    /// </summary>
    public static float GetDifficultValue(int nLevel)
	{
		if (!dictDifficultFactor.ContainsKey(nLevel))
		{
			dictDifficultFactor.Add(nLevel, BData.GetDifficultData(nLevel).eType == BData.GetDifficultData(nDifficult).eType && nLevel <= nDifficult ? BData.GetDifficultData(nLevel).fValue : 0);
		}

		return dictDifficultFactor[nLevel];
	}

	/// <summary>
	/// Cached the same way as GetDifficultValue, holding only whether the level counts.
	/// </summary>
	public static bool CheckDifficult(int nLevel)
	{
		if (!dictDifficultCheck.ContainsKey(nLevel))
		{
			dictDifficultCheck.Add(nLevel, BData.GetDifficultData(nLevel).eType == BData.GetDifficultData(nDifficult).eType && !(nLevel > nDifficult));
		}

		return dictDifficultCheck[nLevel];
	}

	public static float GetDifficultExp(int nLevel)
	{
		return BData.GetDifficultData(nLevel).fExp;
	}

	#endregion

	#region 컨텐츠 해금

	/// <summary>
	/// Creates the list if needed and skips keys already present, so each key is stored at most
	/// once.
	/// </summary>
	public static void AddUserUnlockRoom(RoomKey eKey)
	{
		if (current.listUnlockRoom == null)
		{
			current.listUnlockRoom = new List<RoomKey>();
		}

		if (current.listUnlockRoom.Contains(eKey))
		{
			return;
		}

		current.listUnlockRoom.Add(eKey);
	}

	/// <summary>
	/// Creates the list if it is null, so callers never meet a null list afterwards. Removing an
	/// absent key does nothing.
	/// </summary>
	public static void RemoveUserUnlockRoom(RoomKey eKey)
	{
		if (current.listUnlockRoom == null)
		{
			current.listUnlockRoom = new List<RoomKey>();
		}

		if (!current.listUnlockRoom.Contains(eKey))
		{
			return;
		}

		current.listUnlockRoom.Remove(eKey);
	}

    /// <summary>
    /// This list is not null-checked. Event unlock data is rebuilt only when a new key is actually
    /// added.
    /// </summary>
    public static void AddUserUnlockRoomForEvent(RoomKey eKey)
    {
        if (current.listUnlockRoomForEvent.Contains(eKey))
        {
            return;
        }

        current.listUnlockRoomForEvent.Add(eKey);

        BData.PlayerUnlockDataSettingForEvent();
    }

    /// <summary>
    /// The relic, world, event, unit, skin, skill, equipment and torture-tool pairs below all
    /// follow the room add/remove pattern.
    /// </summary>
    public static void AddUserUnlockRelic(RelicKey eKey)
	{
		if (current.listUnlockRelic == null)
		{
			current.listUnlockRelic = new List<RelicKey>();
		}

		if (current.listUnlockRelic.Contains(eKey))
		{
			return;
		}

		current.listUnlockRelic.Add(eKey);
	}

	public static void RemoveUserUnlockRelic(RelicKey eKey)
	{
		if (current.listUnlockRelic == null)
		{
			current.listUnlockRelic = new List<RelicKey>();
		}

		if (!current.listUnlockRelic.Contains(eKey))
		{
			return;
		}

		current.listUnlockRelic.Remove(eKey);
	}

	public static void AddUserUnlockWorld(WorldKey eKey)
	{
		if (current.listUnlockWorld == null)
		{
			current.listUnlockWorld = new List<WorldKey>();
		}

		if (current.listUnlockWorld.Contains(eKey))
		{
			return;
		}

		current.listUnlockWorld.Add(eKey);
	}

	public static void RemoveUserUnlockWorld(WorldKey eKey)
	{
		if (current.listUnlockWorld == null)
		{
			current.listUnlockWorld = new List<WorldKey>();
		}

		if (!current.listUnlockWorld.Contains(eKey))
		{
			return;
		}

		current.listUnlockWorld.Remove(eKey);
	}

	public static void AddUserUnlockEvent(EventKey eKey)
	{
		if (current.listUnlockEvent == null)
		{
			current.listUnlockEvent = new List<EventKey>();
		}

		if (current.listUnlockEvent.Contains(eKey))
		{
			return;
		}

		current.listUnlockEvent.Add(eKey);
	}

	public static void RemoveUserUnlockEvent(EventKey eKey)
	{
		if (current.listUnlockEvent == null)
		{
			current.listUnlockEvent = new List<EventKey>();
		}

		if (!current.listUnlockEvent.Contains(eKey))
		{
			return;
		}

		current.listUnlockEvent.Remove(eKey);
	}

	public static void AddUserUnlockUnit(short sID)
	{
		if (current.listUnlockUnit == null)
		{
			current.listUnlockUnit = new List<short>();
		}

		if (current.listUnlockUnit.Contains(sID))
		{
			return;
		}

		current.listUnlockUnit.Add(sID);
	}

	public static void RemoveUserUnlockUnit(short sID)
	{
		if (current.listUnlockUnit == null)
		{
			current.listUnlockUnit = new List<short>();
		}

		if (!current.listUnlockUnit.Contains(sID))
		{
			return;
		}

		current.listUnlockUnit.Remove(sID);
	}

	/// <summary>
	/// Like the room event variant, this assumes the list exists and rebuilds event unlock data
	/// only on a new key.
	/// </summary>
	public static void AddUserUnlockUnitForEvent(short sID)
	{
		if (current.listUnlockUnitForEvent.Contains(sID))
		{
			return;
		}

		current.listUnlockUnitForEvent.Add(sID);

		BData.PlayerUnlockDataSettingForEvent();
	}

	public static void AddUserUnlockUnitSkin(UnitSkinKey eKey)
	{
		if (current.listUnlockUnitSkin == null)
		{
			current.listUnlockUnitSkin = new List<UnitSkinKey>();
		}

		if (current.listUnlockUnitSkin.Contains(eKey))
		{
			return;
		}

		current.listUnlockUnitSkin.Add(eKey);
	}

	public static void RemoveUserUnlockUnitSkin(UnitSkinKey eKey)
	{
		if (current.listUnlockUnitSkin == null)
		{
			current.listUnlockUnitSkin = new List<UnitSkinKey>();
		}

		if (!current.listUnlockUnitSkin.Contains(eKey))
		{
			return;
		}

		current.listUnlockUnitSkin.Remove(eKey);
	}

	public static void AddUserUnlockUnitSkill(SkillKey eKey)
	{
		if (current.listUnlockSkill == null)
		{
			current.listUnlockSkill = new List<SkillKey>();
		}

		if (current.listUnlockSkill.Contains(eKey))
		{
			return;
		}

		current.listUnlockSkill.Add(eKey);
	}

	public static void RemoveUserUnlockUnitSkill(SkillKey eKey)
	{
		if (current.listUnlockSkill == null)
		{
			current.listUnlockSkill = new List<SkillKey>();
		}

		if (!current.listUnlockSkill.Contains(eKey))
		{
			return;
		}

		current.listUnlockSkill.Remove(eKey);
	}

	public static void AddUserUnlockUnitEquipment(short sID)
	{
		if (current.listUnlockEquip == null)
		{
			current.listUnlockEquip = new List<short>();
		}

		if (current.listUnlockEquip.Contains(sID))
		{
			return;
		}

		current.listUnlockEquip.Add(sID);
	}

	public static void RemoveUserUnlockUnitEquipment(short sID)
	{
		if (current.listUnlockEquip == null)
		{
			current.listUnlockEquip = new List<short>();
		}

		if (!current.listUnlockEquip.Contains(sID))
		{
			return;
		}

		current.listUnlockEquip.Remove(sID);
	}

	public static void AddUserUnlockTortureTool(TortureToolKey eKey)
	{
		if (current.listUnlockTortureTool == null)
		{
			current.listUnlockTortureTool = new List<TortureToolKey>();
		}

		if (current.listUnlockTortureTool.Contains(eKey))
		{
			return;
		}

		current.listUnlockTortureTool.Add(eKey);
	}

	public static void RemoveUserUnlockTortureTool(TortureToolKey eKey)
	{
		if (current.listUnlockTortureTool == null)
		{
			current.listUnlockTortureTool = new List<TortureToolKey>();
		}

		if (!current.listUnlockTortureTool.Contains(eKey))
		{
			return;
		}

		current.listUnlockTortureTool.Remove(eKey);
	}

	#endregion

	/// <summary>
	/// Merges the given rooms into one new eMain room that holds their summed accumulated
	/// experience. Gold is compared against nRefGold and charged to nGold. The materials are shown
	/// on the result screen before they are removed.
	/// </summary>
	public static void MakeSpecialModiRoom(RoomKey eMain, List<PlayerAreaData> listPlayerData)
	{
		if ((long)nRefGold < GetStorePrice(ActionStoreKey.eRoomModi))
		{
			return;
		}

		long nExp = 0;

		for (int i = 0; i < listPlayerData.Count; i++)
		{
			nExp += GetAccuRoomExp(listPlayerData[i]);
		}

		nGold -= GetStorePrice(ActionStoreKey.eRoomModi);

		AddInt(ValueKey.eStoreBuyRoomModi, 1);

		PlayerAreaData dataNewRoom = GetNewPlayerRoom(eMain);

		dataNewRoom.nNewExp = nExp;

		// A rebirth store purchase marks the room upgraded before AutoLevelUpRoom runs on its
		// experience.
		if (CheckBuyRebirthStoreItem(ValueKey.eSpecialFacilityModiAlwaysUpgraded))
		{
			dataNewRoom.bRoomUpgrade = true;
		}

		AutoLevelUpRoom(dataNewRoom);

		bool bAlter = BData.GetRoom(dataNewRoom.eRoomID).bAlter;
		int nTempMaxSoul = 0;
		long nTempSoul = 0;

		// For an altar room, nDungeonMaxSoul and uSoul are saved before rooms are added and
		// removed and are written back at the end, so the swap leaves those values as they were.
		if (bAlter)
		{
			nTempMaxSoul = nDungeonMaxSoul;
			nTempSoul = uSoul;
		}

		pageDefence.obj.ShowCombineRooms(listPlayerData, dataNewRoom);

		listDungeonSetData.Add(dataNewRoom);

		for (int i = 0; i < listPlayerData.Count; i++)
		{
			RemovePlayerArea(listPlayerData[i].uID);
		}

		SetQuestFail(QuestType.eNoSpecialModiRoomSurvival);

		AddLog(LogKey.eSpecialModiRoomOneGame, 1);

		pageDefence.obj.btnDungeonSet.gameObject.SetActive(false);

		pageDefence.obj.RefreshDungeon();

		pageDefence.obj.WaitAndSettingUIUnder(0, 0.5f, 2.5f, 1f, false, UIActionType.eDungeonSet);

		if (bAlter)
		{
			nDungeonMaxSoul = nTempMaxSoul;
			uSoul = nTempSoul;
		}
	}

	/// <summary>
	/// Merges monsters into a new sMain monster that holds their summed accumulated experience. The
	/// seed uses only the day and the stored key, with no per-monster factor.
	/// </summary>
	public static void MakeSpecialModiMonster(short sMain, List<PlayerMonsterData> listPlayetData)
	{
		if ((long)nRefGold < GetStorePrice(ActionStoreKey.eMonModi))
		{
			return;
		}

		SetRandomSeed(RandomKey.eMonSpecialModiSkill);

		long nExp = 0;

		for (int i = 0; i < listPlayetData.Count; i++)
		{
			nExp += GetAccuMonExp(listPlayetData[i]);
		}

		nGold -= GetStorePrice(ActionStoreKey.eMonModi);

		AddInt(ValueKey.eStoreBuyMonModi, 1);

		List<SkillKey> listMonsterSkill = new List<SkillKey>();
		List<SkillKey> listSelectedSkill = new List<SkillKey>();

		UnitData dataUnit;

		UnitData dataMainUnit = BData.GetUnit(sMain);

		listMonsterSkill.AddRange(dataMainUnit.listStartSkill);

		// The result starts with the main unit's starting skills, and each material then adds one
		// random learned skill not yet chosen until five skills exist. With two starting skills
		// and three materials, the result reaches five. With five or more starting skills, nothing
		// is inherited.
		for (int i = 0; i < listPlayetData.Count; i++)
		{
			if (listMonsterSkill.Count >= 5)
			{
				break;
			}

			dataUnit = BData.GetUnit(listPlayetData[i].sID);

			listSelectedSkill.Clear();

			for (int j = 0; j < listPlayetData[i].listSkill.Count; j++)
			{
				if (dataUnit.listStartSkill.Contains(listPlayetData[i].listSkill[j]))
				{
					continue;
				}

				if (listMonsterSkill.Contains(listPlayetData[i].listSkill[j]))
				{
					continue;
				}

				listSelectedSkill.Add(listPlayetData[i].listSkill[j]);
			}

			if (listSelectedSkill.Count > 0)
			{
				listMonsterSkill.Add(listSelectedSkill[GetRandom(0, listSelectedSkill.Count)]);
			}
		}

		PlayerMonsterData dataNewMon = GetNewPlayerMonsterData(sMain, 0, -1, listMonsterSkill);

		dataNewMon.nNewExp = nExp;

		if (CheckBuyRebirthStoreItem(ValueKey.eSpecialMonsterModiAlwaysUpgraded))
		{
			// Upgrading before AutoLevelUpMonster means the level-up sees the upgraded monster.
			UpgradePlayerMonster(dataNewMon);
		}

		AutoLevelUpMonster(dataNewMon);

		CreateNewPlayerMonster(dataNewMon);

		pageDefence.obj.ShowCombineMonsters(listPlayetData, dataNewMon);

		for (int i = 0; i < listPlayetData.Count; i++)
		{
			RemovePlayerMonster(listPlayetData[i].uID, false, true);
		}

		pageDefence.obj.RefreshDungeon();

		pageDefence.obj.WaitAndSettingUIUnder(0, 0.5f, 2.5f, 1f, false, UIActionType.eMonsterSet);

		AddLog(LogKey.eSpecialModiMonOneGame, 1);
	}

	/// <summary>
	/// Recounts how many hero upgrade entries share each eKey; entries with keys A, A, B give A:2
	/// and B:1.
	/// </summary>
	public static void RefreshHeroUpgrade()
	{
		dictHeroUpgradeCardCnt.Clear();

		List<PlayerHeroUpgradeData> listUpgrade = new List<PlayerHeroUpgradeData>(current.dictHeroUpgrade.Values);

		for(int i = 0; i < listUpgrade.Count; i++)
		{
			if (dictHeroUpgradeCardCnt.ContainsKey(listUpgrade[i].eKey))
			{
				dictHeroUpgradeCardCnt[listUpgrade[i].eKey] += 1;
			}
			else
			{
				dictHeroUpgradeCardCnt.Add(listUpgrade[i].eKey, 1);
			}
		}
	}
}
