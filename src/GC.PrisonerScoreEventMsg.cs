/*
 * Static helpers for torture damage, prisoner removal, unit prices, weighted point totals, event
 * message text, and lookups for sorting options, worlds, goddesses and saved monsters and rooms.
 * Most of them read or change the shared current save data and look up static tables through
 * BData. GetPt returns one count per string key, and uGameOverPT and uBeyondPT weight those counts
 * and scale the sum by GetDifficultExp(nDifficult). ConvertEventMsg turns an event command's raw
 * value into display text, and ConvertEventMsgAndColor puts that text into the command's message
 * template and colors the result by command group.
 */
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public partial class GC : MonoBehaviour
{
	/// <summary>
	/// Maps each torture tool to its own rebirth-store factor. Any key not listed, eNone included,
	/// gets no bonus and returns 0.
	/// </summary>
	public static float GetTortureDmgBonus(TortureToolKey eKey)
	{
		switch (eKey)
		{
		case TortureToolKey.eAngry:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusAngry);
		case TortureToolKey.eAnnihilate:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusAnnihilate);
		case TortureToolKey.eFear:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusFear);
		case TortureToolKey.eFeedback:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusFeedback);
		case TortureToolKey.eGreed:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusGreed);
		case TortureToolKey.eHumiliate:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusHumiliate);
		case TortureToolKey.eHungry:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusHungry);
		case TortureToolKey.eLonely:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusLonely);
		case TortureToolKey.ePain:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusPain);
		case TortureToolKey.eTentacle:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusTentacle);
		case TortureToolKey.eTickle:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusTickle);
		case TortureToolKey.eWhisper:
			return GetRebirthStoreFactor(ValueKey.eTortureBonusWhisper);
		default:
			return 0f;
		}
	}

	/// <summary>
	/// Scales the tool's base fValue by effect level: 1 gives 0, then 0.33, 0.66, 1, 1.5 and 2 for
	/// levels 2 to 6. Any other level leaves 0. Example: fValue 30 at level 3 rounds 19.8 to 20,
	/// and a sadism fValue01 of 0.5 then rounds 20 × 1.5 to 30.
	/// </summary>
	public static int GetTortureDmgValue(TortureToolKey eKey, int nEffect, bool isSkillBonus)
	{
		float fValue = BData.GetTortureToolData(eKey).fValue;
		int nDmg = 0;
		switch (nEffect)
		{
		case 1:
			nDmg = Mathf.RoundToInt(fValue * 0f);
			break;
		case 2:
			nDmg = Mathf.RoundToInt(fValue * 0.33f);
			break;
		case 3:
			nDmg = Mathf.RoundToInt(fValue * 0.66f);
			break;
		case 4:
			nDmg = Mathf.RoundToInt(fValue);
			break;
		case 5:
			nDmg = Mathf.RoundToInt(fValue * 1.5f);
			break;
		case 6:
			nDmg = Mathf.RoundToInt(fValue * 2f);
			break;
		}
		if (isSkillBonus)
		{
			// Rounding happens twice here, once for the level and once after the skill multiplier,
			// so the result can differ slightly from a single rounding of the full product.
			nDmg = Mathf.RoundToInt((float)nDmg * (1f + BData.GetSkill(SkillKey.eSadism).fValue01));
		}
		return nDmg;
	}

	/// <summary>
	/// Uses the same test as RemovePlayerPrisoner: the ID is present and the prisoner is not being
	/// tortured. A true result means that call will actually remove the entry.
	/// </summary>
	public static bool isRemovablePrisoner(long uID)
	{
		if (!current.dictPrisoner.ContainsKey(uID))
		{
			return false;
		}
		if (current.dictPrisoner[uID].isTorture)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Unknown IDs and prisoners under torture are left untouched. bAny only controls whether
	/// pageDefence.obj is told through ShowDisappearPrisoner. The dictionary entry is removed
	/// either way.
	/// </summary>
	public static void RemovePlayerPrisoner(long uID, bool bAny = true)
	{
		if (current.dictPrisoner.ContainsKey(uID))
		{
			if (!current.dictPrisoner[uID].isTorture)
			{
				if (bAny)
				{
					// This runs before Remove, because the dictionary lookup would throw once the
					// key is gone.
					pageDefence.obj.ShowDisappearPrisoner(current.dictPrisoner[uID]);
				}
				current.dictPrisoner.Remove(uID);
			}
		}
	}

	/// <summary>
	/// Units missing from BData.dictUnit are priced as grade 5. Example: grade 2 gives 300. With
	/// nHaveFallenHeroGrades × fDecadencePriceIncPerFallenHero = 60 and nTotalFalledHeroGrade 4
	/// (+20), the price is 380, and a sale factor of 0.8 rounds that to 304.
	/// </summary>
	public static int GetDecadencePrice(short sID)
	{
		byte byGrade = 5;
		if (BData.dictUnit.ContainsKey(sID))
		{
			byGrade = BData.GetUnit(sID).byGrade;
		}
		int nPrice = Mathf.RoundToInt((byGrade + 1) * 100 + (int)nHaveFallenHeroGrades * fDecadencePriceIncPerFallenHero + nTotalFalledHeroGrade * 5);
		// A sale factor of 0 or less means no sale, so the price is not zeroed.
		if (fDecadencePriceSale > 0f)
		{
			nPrice = Mathf.RoundToInt((float)nPrice * fDecadencePriceSale);
		}
		return nPrice;
	}

	/// <summary>
	/// Same grade fallback as GetDecadencePrice. Example: grade 1 with nTotalConsMonsterGrade 3
	/// gives 100 + 30 = 130. A relic value of 0.2 rounds that to 104, and the black-market discount
	/// applies on top only while that world is active.
	/// </summary>
	public static int GetConsciousnessPrice(short sID)
	{
		byte byGrade = 5;
		if (BData.dictUnit.ContainsKey(sID))
		{
			byGrade = BData.GetUnit(sID).byGrade;
		}
		int nPrice = (byGrade + 1) * 50 + nTotalConsMonsterGrade * 10;
		nPrice = Mathf.RoundToInt((float)nPrice * (1f - GetRelicValue01(RelicKey.eFallenSoulMarble)));
		if (CheckPlayerWorld(WorldKey.eBlackmarketSale))
		{
			nPrice = Mathf.RoundToInt((float)nPrice * (1f - GetWorldValue(WorldKey.eBlackmarketSale)));
		}
		return nPrice;
	}

	/// <summary>
	/// Uses byShowGrade rather than byGrade and has no dictUnit fallback. Example: show grade 2
	/// costs 10 + 15 = 25.
	/// </summary>
	public static int GetSacrificePrice(short sID)
	{
		return 10 + (BData.GetUnit(sID).byShowGrade + 1) * 5;
	}

	/// <summary>
	/// Returns early when there are no prisoners, so dictTorture is then left as it is.
	/// </summary>
	public static void ResetPrisoner()
	{
		if (current.dictPrisoner.Count == 0)
		{
			return;
		}
		// The torture values are copied into a list before the loop, because the dictionary is
		// cleared only after each torturing monster is released and its tool is taken out of
		// listUseTortureTool.
		List<PlayerTortureData> list = new List<PlayerTortureData>(current.dictTorture.Values);
		for (int i = 0; i < list.Count; i++)
		{
			GetPlayerMonster(list[i].uTortureMonsterID).isTorture = false;
			current.listUseTortureTool.Remove(list[i].eTortureKey);
		}
		current.dictTorture.Clear();
		current.dictPrisoner.Clear();
	}

	/// <summary>
	/// Kept in the saved integer store, so it persists with the save. GetDecadencePrice adds 5 per
	/// unit of it.
	/// </summary>
	public static int nTotalFalledHeroGrade
	{
		get
		{
			return GetInt(ValueKey.eMakeFallenHeroGrade);
		}
		set
		{
			SetInt(ValueKey.eMakeFallenHeroGrade, value);
		}
	}

	/// <summary>
	/// Stored the same way. GetConsciousnessPrice adds 10 per unit of it.
	/// </summary>
	public static int nTotalConsMonsterGrade
	{
		get
		{
			return GetInt(ValueKey.eConsciousnessMonGrade);
		}
		set
		{
			SetInt(ValueKey.eConsciousnessMonGrade, value);
		}
	}

	/// <summary>
	/// Buckets run top down: (0.7, 1] is red, (0.4, 0.7] orange, (0.1, 0.4] amber. Anything else,
	/// including values above 1, 0.1 or below, and negatives, falls through to green.
	/// </summary>
	public static Color GetMentalColor(float fMental)
	{
		if (1f >= fMental && fMental > 0.7f)
		{
			return new Color(1f, 0f, 0f);
		}
		if (0.7f >= fMental && fMental > 0.4f)
		{
			return new Color(0.96f, 0.42f, 0f);
		}
		if (0.4f >= fMental && fMental > 0.1f)
		{
			return new Color(1f, 0.74f, 0f);
		}
		return new Color(0f, 1f, 0.21f);
	}

	public static void SetVIP(bool bVIP)
	{
		ObscuredPrefs.SetBool("VIP", bVIP);
	}

	/// <summary>
	/// Inserts or overwrites the key, then writes the option data right away, so each call triggers
	/// a save.
	/// </summary>
	public static void AddSorting(string strKey, SortMgr.SortType eValue)
	{
		if (option.dictSorting.ContainsKey(strKey))
		{
			option.dictSorting[strKey] = eValue;
		}
		else
		{
			option.dictSorting.Add(strKey, eValue);
		}
		SaveManager.OptionDataSave();
	}

	/// <summary>
	/// Keys that were never stored read as eNone.
	/// </summary>
	public static SortMgr.SortType GetSorting(string strKey)
	{
		if (!option.dictSorting.ContainsKey(strKey))
		{
			return SortMgr.SortType.eNone;
		}
		return option.dictSorting[strKey];
	}

	/// <summary>
	/// Builds a new list on each read, so changes made by callers do not carry back.
	/// </summary>
	public static List<SkillKey> listPossibleSkill
	{
		get
		{
			List<SkillKey> list = new List<SkillKey>();
			// A skill that is both learnable and unlocked is listed once, so Remove below takes it out.
			list.AddRange(BData.listLearableSkill);
			list.AddRange(current.listUnlockSkill.FindAll(k => !list.Contains(k)));
			for (int i = 0; i < listAbsentSkill.Count; i++)
			{
				list.Remove(listAbsentSkill[i]);
			}
			return list;
		}
	}

	/// <summary>
	/// Only the two listed keys count. Example: a GetPt of 250 for UI0109 floors to 2, and 12 for
	/// the card count floors to 2. The total of 4 is multiplied by 1 + 0.1 ×
	/// GetDifficultExp(nDifficult) and truncated to a long.
	/// </summary>
	public static long uBeyondPT
	{
		get
		{
			string[] arrKey = new string[2] { "UI0109", "ui_hero_upgrade_card_count" };
			long uPT = 0L;
			for (int i = 0; i < arrKey.Length; i++)
			{
				long pt;
				// Counts of zero or less are skipped, so they never reduce the total.
				if ((pt = GetPt(arrKey[i])) <= 0)
				{
					continue;
				}
				switch (arrKey[i])
				{
				case "UI0109":
					uPT += Mathf.FloorToInt((float)pt / 100f);
					break;
				case "ui_hero_upgrade_card_count":
					uPT += Mathf.FloorToInt((float)pt / 5f);
					break;
				}
			}
			// The cast to long drops the fraction instead of rounding. A sum of 4 with a
			// multiplier of 1.2 gives 4.
			uPT = (long)((double)uPT * (1.0 + (double)GetDifficultExp(nDifficult) * (double)0.1f));
			return uPT;
		}
	}

	/// <summary>
	/// Sums weighted GetPt counts. UI0109 ×100, UI0110 ×25, UI0113 ×50, UI0108 ×2, the listed group
	/// ×10, and the rest ×1. The sum is then multiplied by GetDifficultExp(nDifficult) and
	/// truncated.
	/// </summary>
	public static long uGameOverPT
	{
		get
		{
			string[] arrKey = new string[14]
			{
				"UI0107", "UI0108", "UI0109", "UI0110", "UI0111", "UI0112", "UI0113", "UI0164", "UI0165", "UI0166",
				"UI0167", "UI0307", "UI0168", "ui_boss_clear"
			};
			long uPT = 0L;
			for (int i = 0; i < arrKey.Length; i++)
			{
				long pt;
				if ((pt = GetPt(arrKey[i])) <= 0)
				{
					continue;
				}
				switch (arrKey[i])
				{
				case "UI0109":
					uPT += pt * 100;
					break;
				case "UI0164":
				case "UI0165":
				case "UI0166":
				case "UI0167":
				case "UI0168":
				case "UI0111":
				case "UI0112":
					uPT += pt * 10;
					break;
				case "UI0110":
					uPT += pt * 25;
					break;
				case "UI0113":
					uPT += pt * 50;
					break;
				case "UI0108":
					uPT += pt * 2;
					break;
				default:
					uPT += pt;
					break;
				}
			}
			// Unlike uBeyondPT, the difficulty value is the multiplier itself here, not 1 plus a
			// tenth of it.
			uPT = (long)((double)uPT * (double)GetDifficultExp(nDifficult));
			return uPT;
		}
	}

	/// <summary>
	/// Turns a key into one count from save values or live collections. Keys it does not know
	/// return 0.
	/// </summary>
	public static long GetPt(string strCmd)
	{
		long uPT = 0L;
		switch (strCmd)
		{
		case "UI0107":
			uPT = GetLong(ValueKey.eNormalHeroKill);
			break;
		case "UI0108":
			uPT = GetLong(ValueKey.eEliteHeroKill);
			break;
		case "UI0109":
			uPT = nDay;
			break;
		case "UI0110":
			uPT = current.dictRelic.Count;
			break;
		case "UI0111":
		{
			List<PlayerAreaData> listArea = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
			for (int j = 0; j < listArea.Count; j++)
			{
				// Counts blueprint areas whose room is set and is not eDarkRoad.
				if (!(listArea[j].eRoomID == RoomKey.eNone) && !(listArea[j].eRoomID == RoomKey.eDarkRoad))
				{
					uPT++;
				}
			}
			// Subtracts the starting room count and clamps at 0. Example: 7 counted rooms with
			// eBeginRoom 3 gives 4.
			uPT = (long)Mathf.Max(0f, (float)(uPT - GetInt(ValueKey.eBeginRoom)));
			break;
		}
		case "UI0112":
			// Counts only the monsters gained beyond the starting count, never negative.
			uPT = Mathf.Max(0, GetPlayerMonsterList(false).Count - GetInt(ValueKey.eBeginMonster));
			break;
		case "UI0113":
			uPT = GetLong(ValueKey.eEventPass);
			break;
		case "UI0164":
			uPT = GetLong(ValueKey.eMWRein);
			break;
		case "UI0165":
			uPT = GetLong(ValueKey.eMonsterCompose);
			break;
		case "UI0166":
			uPT = GetLong(ValueKey.eRoomChange);
			break;
		case "UI0167":
			uPT = GetLong(ValueKey.eRoomRein);
			break;
		case "UI0168":
			uPT = GetLong(ValueKey.eGetMonEquipment);
			break;
		case "UI0307":
		{
			List<PlayerHeroUpgradeData> listHeroUpgrade = new List<PlayerHeroUpgradeData>(current.dictHeroUpgrade.Values);
			for (int k = 0; k < listHeroUpgrade.Count; k++)
			{
				// Each upgrade earns its bonus once per day since it started. Example: nBonus 3,
				// start day 10 and nRefDay 25 give 45.
				uPT += BData.GetHeroUpgradeData(listHeroUpgrade[k].eKey).nBonus * ((int)nRefDay - listHeroUpgrade[k].nStartDay);
			}
			break;
		}
		case "ui_boss_clear":
		{
			List<PlayerHeroUpgradeData> list = new List<PlayerHeroUpgradeData>(current.dictHeroUpgrade.Values);
			// The array length comes from the highest cleared boss ID. With no cleared bosses it
			// is empty, and the total stays 0.
			int nMaxBossID = 0;
			for (int i = 0; i < current.listClearBossBattle.Count; i++)
			{
				if (nMaxBossID < current.listClearBossBattle[i])
				{
					nMaxBossID = current.listClearBossBattle[i];
				}
			}
			int[] arrCardCount = new int[nMaxBossID];
			if (arrCardCount.Length > 0)
			{
				for (int l = 0; l < list.Count; l++)
				{
					// Upgrades are grouped into 20-day buckets by start day. A bucket and every
					// lower one in range are incremented, so slot b ends up counting the upgrades
					// whose bucket was b or higher. Example: start day 45 gives bucket 2, which
					// increments 2, 1 and 0 when the length is 4.
					int nBucket = Mathf.FloorToInt((float)list[l].nStartDay / 20f);
					// When the bucket is already past the array end, the loop does not run at all,
					// so that upgrade adds to no slot.
					while (nBucket >= 0 && arrCardCount.Length > nBucket)
					{
						arrCardCount[nBucket]++;
						nBucket--;
					}
				}
			}
			for (int m = 0; m < current.listClearBossBattle.Count; m++)
			{
				// Boss IDs at or beyond the array length get a card count of 0.
				int nCardCount = ((arrCardCount.Length > current.listClearBossBattle[m]) ? arrCardCount[current.listClearBossBattle[m]] : 0);
				// Each card adds 1% to the boss score. Example: uScore 1000 with 3 cards gives
				// 1030. The result is truncated after the float multiply.
				uPT += (long)((float)BData.GetBossBattleData(current.listClearBossBattle[m]).uScore * (1f + 0.01f * (float)nCardCount));
			}
			break;
		}
		case "ui_hero_upgrade_card_count":
			uPT = current.dictHeroUpgrade.Count;
			break;
		}
		return uPT;
	}

	/// <summary>
	/// Needs exactly the 14-digit yyyyMMddHHmmss form and throws FormatException for anything else.
	/// </summary>
	public static DateTime ConvertStringToDateTime(string str)
	{
		return DateTime.ParseExact(str, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Adds a fixed 22 hours to the last attendance time.
	/// </summary>
	public static DateTime GetNextAttendDateTime(DateTime dateLast)
	{
		return dateLast.AddHours(22.0);
	}

	public static string ConvertNumber(int nValue, bool bColor = false)
	{
		return ConvertNumber((float)nValue, bColor);
	}

	/// <summary>
	/// Values below 10000 show in full with group separators, negatives included. Larger ones are
	/// floored to thousands: 12345 becomes "12k", optionally with a yellow k.
	/// </summary>
	public static string ConvertNumber(float fValue, bool bColor = false)
	{
		if (fValue < 10000f)
		{
			return fValue.ToString("N0");
		}
		return Mathf.FloorToInt(fValue * 0.001f).ToString("N0") + (bColor ? "<color=yellow>k</color>" : "k");
	}

	public static string GetWorldDesc(WorldKey eKey)
	{
		WorldData world = BData.GetWorld(eKey);
		// P0 formats the world value as a whole percent, so 0.15 shows as 15% in the current
		// culture's format.
		string strDesc = world.strDesc.Replace("[V1P]", "<color='orange'>" + world.fValue.ToString("P0") + "</color>");
		// The [BUFF] placeholder is filled only when the world has a buff. Otherwise it stays in
		// the text.
		if (world.eBuff != BuffKey.eNone)
		{
			strDesc = strDesc.Replace("[BUFF]", "<color='orange'>" + BData.GetBuff(world.eBuff).strName + "</color>");
		}
		return strDesc;
	}

	/// <summary>
	/// Returns the world's value only while that world is the active one. eNone and inactive worlds
	/// give 0.
	/// </summary>
	public static float GetWorldValue(WorldKey eKey)
	{
		if (eKey != WorldKey.eNone && eKey == current.eNowWorld)
		{
			return BData.GetWorld(eKey).fValue;
		}
		return 0f;
	}

	/// <summary>
	/// A plain equality test, so eNone matches whenever no world is set.
	/// </summary>
	public static bool CheckPlayerWorld(WorldKey eKey)
	{
		return current.eNowWorld == eKey;
	}

	/// <summary>
	/// A hit returns the cached list itself, so changing it changes the cache. A miss returns a new
	/// empty list that is not stored.
	/// </summary>
	public static List<HeroUpgradeKey> GetPlayerHeroUpgradeCardByCmd(HeroUpgradeCmd eCmd)
	{
		if (dictPlayerHeroUpgradeByCmd.ContainsKey(eCmd))
		{
			return dictPlayerHeroUpgradeByCmd[eCmd];
		}
		return new List<HeroUpgradeKey>();
	}

	public static PlayerMonsterData AddMonsterExpFromStore(PlayerMonsterData data)
	{
		// The seed depends on the store-buy counter plus the monster's uID, so the exp and
		// level-up calls that follow start from a fixed random state for that pair.
		SetRandomSeed(RandomKey.eMonLvUpFromStore, (int)(GetInt(ValueKey.eStoreBuyMonLvUp) + data.uID));
		// Exp is half the reference day, rounded, times 100. Day 14 gives 700. Unity's RoundToInt
		// rounds .5 to even, so day 15 gives 800.
		long nExp = Mathf.RoundToInt((int)nRefDay * 0.5f) * 100;
		AddExpPlayerMonster(data, nExp);
		AutoLevelUpMonster(data, true);
		return data;
	}

	public static PlayerAreaData AddRoomExpFromStore(PlayerAreaData data)
	{
		// Uses the same exp formula as the monster version, with no seeding.
		long nExp = Mathf.RoundToInt((int)nRefDay * 0.5f) * 100;
		AddExpPlayerRoom(data, nExp);
		AutoLevelUpRoom(data);
		return data;
	}

	/// <summary>
	/// Builds a fresh copy of each equipment list before swapping them, so the two monsters never
	/// end up sharing one list object. A null on either side does nothing.
	/// </summary>
	public static void ChangeEquipmentUnit(PlayerMonsterData data1, PlayerMonsterData data2)
	{
		if (data1 != null && data2 != null)
		{
			List<PlayerEquipmentData> listEquip1 = new List<PlayerEquipmentData>();
			listEquip1.AddRange(data1.listNewEquipment);
			List<PlayerEquipmentData> listEquip2 = new List<PlayerEquipmentData>();
			listEquip2.AddRange(data2.listNewEquipment);
			data1.listNewEquipment = listEquip2;
			data2.listNewEquipment = listEquip1;
		}
	}

	public static void Log(string str)
	{
	}

	/// <summary>
	/// Rebuilds two per-unit-ID counts from scratch: dictHaveUnit counts every owned monster, and
	/// dictHaveUnitNoTorturing skips those being tortured.
	/// </summary>
	public static void RefreshHaveUnit()
	{
		List<PlayerMonsterData> playerMonsterList = GetPlayerMonsterList(false);
		dictHaveUnitNoTorturing.Clear();
		dictHaveUnit.Clear();
		for (int i = 0; i < playerMonsterList.Count; i++)
		{
			if (!playerMonsterList[i].isTorture)
			{
				if (!dictHaveUnitNoTorturing.ContainsKey(playerMonsterList[i].sID))
				{
					dictHaveUnitNoTorturing.Add(playerMonsterList[i].sID, 0);
				}
				dictHaveUnitNoTorturing[playerMonsterList[i].sID]++;
			}
			if (!dictHaveUnit.ContainsKey(playerMonsterList[i].sID))
			{
				dictHaveUnit.Add(playerMonsterList[i].sID, 0);
			}
			dictHaveUnit[playerMonsterList[i].sID]++;
		}
	}

	public static Vector3 MapLocalPosToWorldPos(Vector3 _mapWorldPos, Vector3 _localPos)
	{
		// Adds x and y only. The z of both inputs is ignored and fixed at 1.
		return new Vector3(_mapWorldPos.x + _localPos.x, _mapWorldPos.y + _localPos.y, 1f);
	}

	/// <summary>
	/// Parses strVal according to the command. Numeric cases throw FormatException and enum cases
	/// throw ArgumentException on text that does not fit. Commands not listed return strVal as
	/// given.
	/// </summary>
	public static string ConvertEventMsg(EventCmd _cmd, string strVal)
	{
		string result;
		switch (_cmd)
		{
		case EventCmd.eGainSpecificEquip:
		case EventCmd.eGainMWEquipment:
			result = BData.GetEquipment(short.Parse(strVal)).strName;
			break;
		case EventCmd.eSlimeHigh:
			// Example: strVal "3" on reference day 10 gives (3 + 10) × 5 = 65.
			result = ((int.Parse(strVal) + (int)nRefDay) * 5).ToString();
			break;
		case EventCmd.eSlimeLow:
			result = ((int.Parse(strVal) + (int)nRefDay) * 2).ToString();
			break;
		case EventCmd.eSlimeTicket:
			result = (int.Parse(strVal) + (int)nRefDay).ToString();
			break;
		case EventCmd.eBuyRelic:
			// The price grows with each earlier event relic purchase. "100" with a counter of 2
			// gives 300.
			result = (int.Parse(strVal) * (GetInt(ValueKey.eEventBuyRelic) + 1)).ToString();
			break;
		case EventCmd.eBuyDream:
			result = ((GetInt(ValueKey.eBuyDreamByEvent) + 1) * int.Parse(strVal)).ToString();
			break;
		case EventCmd.eLoseHPRate:
			// The rate is applied to the calculated HP, and Abs hides its sign, so a rate of -0.1
			// on 500 HP shows "50".
			result = Mathf.Abs(statMW.fCalcHP * float.Parse(strVal)).ToString("N0").ToString();
			break;
		case EventCmd.eHealHPRate:
			result = Mathf.Abs(statMW.fCalcHP * float.Parse(strVal)).ToString("N0").ToString();
			break;
		case EventCmd.eGainSoulRate:
			result = Mathf.Abs((float)nDungeonMaxSoul * float.Parse(strVal)).ToString("N0").ToString();
			break;
		case EventCmd.eGainSpecificRelic:
		case EventCmd.eRemoveSpecialRelic:
		{
			RelicKey relicKey = (RelicKey)Enum.Parse(typeof(RelicKey), strVal);
			result = BData.GetRelic(relicKey).strName;
			break;
		}
		case EventCmd.eGainSpecificMonster:
		case EventCmd.eGainMonsterRecipe:
		case EventCmd.eRemoveSpecificMonster:
		case EventCmd.eRemoveSpecificPrisoner:
			result = BData.GetUnit(short.Parse(strVal)).strName;
			break;
		case EventCmd.eRandomGainMonster:
		case EventCmd.eRandomGainTrap:
		case EventCmd.eLoseHP:
		case EventCmd.eHealHP:
		case EventCmd.eLoseMaxHP:
		case EventCmd.eGainMaxHP:
		case EventCmd.eGainAtk:
		case EventCmd.eGainDef:
		case EventCmd.eLoseGold:
		case EventCmd.eGainGold:
		case EventCmd.eGainMonsters:
		case EventCmd.eGainRareMonster:
		case EventCmd.eGainTrap:
		case EventCmd.eRandomShrine:
		case EventCmd.eSealRoom:
		case EventCmd.eChangeRoom:
		case EventCmd.eChangeRandRoom:
		case EventCmd.eDestroyRoom:
		case EventCmd.eDestroyRandRoom:
		case EventCmd.eUpgradeRoom:
		case EventCmd.eUpgradeRandRoom:
		case EventCmd.eChangeMonster:
		case EventCmd.eChangeRandMonster:
		case EventCmd.eDestroyMonster:
		case EventCmd.eDestroyRandMonster:
		case EventCmd.eUpgradeMonster:
		case EventCmd.eUpgradeRandMonster:
		case EventCmd.eMWLevelUp:
		case EventCmd.eGainEquip:
		case EventCmd.eGainRareEquip:
		case EventCmd.eMonsterLevel:
		case EventCmd.eMonsterHP:
		case EventCmd.eMonsterATK:
		case EventCmd.eMonsterDEF:
		case EventCmd.eTrapDamage:
		case EventCmd.eDestroyRelic:
		case EventCmd.eChooseFacility:
		case EventCmd.eChooseMonster:
		case EventCmd.eLoseSoul:
		case EventCmd.eLoseSoulRate:
		case EventCmd.eGainSoul:
		case EventCmd.eAllRoomLevelDown:
		case EventCmd.eRemovePrisoner:
		case EventCmd.eGainGoldBuyDream:
		case EventCmd.eSelectPrisonerToFallenHero:
			result = int.Parse(strVal).ToString();
			break;
		case EventCmd.eMonsterHPRate:
		case EventCmd.eMonsterATKRate:
		case EventCmd.eMonsterDEFRate:
		case EventCmd.eTrapDamageRate:
		case EventCmd.eAllTrapAdditiveEffectRate:
			// Rates show as whole percents without sign, so "-0.25" shows as 25%.
			result = Mathf.Abs(float.Parse(strVal)).ToString("P0");
			break;
		case EventCmd.eGainSpecificRoom:
		case EventCmd.eShrine:
		case EventCmd.eGainRoomRecipe:
		case EventCmd.eRemoveSpecificRoom:
			result = BData.GetRoom((RoomKey)Enum.Parse(typeof(RoomKey), strVal)).strName;
			break;
		case EventCmd.eGainSpecificBook:
			result = BData.GetBook((BookKey)Enum.Parse(typeof(BookKey), strVal)).strName;
			break;
		case EventCmd.eRandom:
			result = float.Parse(strVal).ToString("P0");
			break;
		case EventCmd.eBuyPrisoner5:
		case EventCmd.eBuyPrisoner10:
			result = ((GetInt(ValueKey.eBuyPrisonerByEvent) + 1) * int.Parse(strVal)).ToString();
			break;
		default:
			result = strVal;
			break;
		}
		return result;
	}

	/// <summary>
	/// Fills both [V1] and [V1P] in the template with the same converted value. An empty strVal
	/// leaves the template unfilled.
	/// </summary>
	public static string ConvertEventMsgAndColor(EventCmd _cmd, string strVal, bool bActive = true)
	{
		string strMsg = string.Empty;
		if (strVal != string.Empty)
		{
			strMsg += BData.GetEventCmdMsg(_cmd).Replace("[V1]", ConvertEventMsg(_cmd, strVal)).Replace("[V1P]", ConvertEventMsg(_cmd, strVal));
		}
		else
		{
			strMsg += BData.GetEventCmdMsg(_cmd);
		}
		// Inactive entries come back uncolored.
		if (!bActive)
		{
			return strMsg;
		}
		// Gains are green, losses red, and changes or upgrades yellow. eNext stays uncolored, and
		// any other command is logged and returned uncolored.
		switch (_cmd)
		{
		case EventCmd.eRandomGainMonster:
		case EventCmd.eRandomGainTrap:
		case EventCmd.eHealHP:
		case EventCmd.eHealHPRate:
		case EventCmd.eGainMaxHP:
		case EventCmd.eHealMaxHP:
		case EventCmd.eGainAtk:
		case EventCmd.eGainDef:
		case EventCmd.eGainGold:
		case EventCmd.eGainRelic:
		case EventCmd.eGainSpecificRelic:
		case EventCmd.eGainMonster:
		case EventCmd.eGainMonsters:
		case EventCmd.eGainSpecificMonster:
		case EventCmd.eGainRareMonster:
		case EventCmd.eGainTrap:
		case EventCmd.eGainSpecificRoom:
		case EventCmd.eGainAmber:
		case EventCmd.ePromoteMonster:
		case EventCmd.eEquipAllMonster:
		case EventCmd.eGainEquip:
		case EventCmd.eGainRareEquip:
		case EventCmd.eChooseFacility:
		case EventCmd.eChooseMonster:
		case EventCmd.eSlimeHigh:
		case EventCmd.eSlimeLow:
		case EventCmd.eGainSoul:
		case EventCmd.eGainSoulRate:
		case EventCmd.eGainSpecificEquip:
		case EventCmd.ePromoteRoom:
		case EventCmd.eBuyPrisoner5:
		case EventCmd.eBuyPrisoner10:
		case EventCmd.eGainMonsterRecipe:
		case EventCmd.eGainRoomRecipe:
		case EventCmd.eGainSpecificBook:
		case EventCmd.eGainMWEquipment:
		case EventCmd.eGainGoldBuyDream:
			strMsg = "<color='#00FF00'>" + strMsg + "</color>";
			break;
		case EventCmd.eLoseHP:
		case EventCmd.eLoseHPRate:
		case EventCmd.eLoseMaxHP:
		case EventCmd.eLoseGold:
		case EventCmd.eRandomShrine:
		case EventCmd.eShrine:
		case EventCmd.eSealRoom:
		case EventCmd.eDestroyRoom:
		case EventCmd.eDestroyRandRoom:
		case EventCmd.eDestroyMonster:
		case EventCmd.eDestroyRandMonster:
		case EventCmd.eDestroyRelic:
		case EventCmd.eBuyRelic:
		case EventCmd.eSlimeTicket:
		case EventCmd.eLoseSoul:
		case EventCmd.eLoseSoulRate:
		case EventCmd.eRemoveSpecialRelic:
		case EventCmd.eRemoveSpecificMonster:
		case EventCmd.eAllRoomLevelDown:
		case EventCmd.eRemovePrisoner:
		case EventCmd.eRemoveSpecificPrisoner:
		case EventCmd.eBuyDream:
		case EventCmd.eRemoveAllPrisoner:
		case EventCmd.eRemoveSpecificRoom:
			strMsg = "<color='#FF0000'>" + strMsg + "</color>";
			break;
		case EventCmd.eRandom:
		case EventCmd.eChangeRoom:
		case EventCmd.eChangeRandRoom:
		case EventCmd.eUpgradeRoom:
		case EventCmd.eUpgradeRandRoom:
		case EventCmd.eChangeMonster:
		case EventCmd.eChangeRandMonster:
		case EventCmd.eUpgradeMonster:
		case EventCmd.eUpgradeRandMonster:
		case EventCmd.eUpgradeTrapAll:
		case EventCmd.eUpgradeMonsterAll:
		case EventCmd.eMWLevelUp:
		case EventCmd.eMonsterLevel:
		case EventCmd.eMonsterHP:
		case EventCmd.eMonsterHPRate:
		case EventCmd.eMonsterATK:
		case EventCmd.eMonsterATKRate:
		case EventCmd.eMonsterDEF:
		case EventCmd.eMonsterDEFRate:
		case EventCmd.eTrapDamage:
		case EventCmd.eTrapDamageRate:
		case EventCmd.eAllTrapAdditiveEffectRate:
		case EventCmd.eSelectPrisonerToFallenHero:
			strMsg = "<color=yellow>" + strMsg + "</color>";
			break;
		default:
			Debug.Log("<color=red>" + _cmd.ToString() + "</color>");
			break;
		case EventCmd.eNext:
			break;
		}
		return strMsg;
	}

	/// <summary>
	/// Does nothing unless eBefore is currently held. It removes it, adds eAfter, and shows a
	/// message naming both in yellow.
	/// </summary>
	public static void OnChangeRelic(RelicKey eBefore, RelicKey eAfter)
	{
		if (CheckRelic(eBefore))
		{
			RemoveRelic(eBefore);
			AddRelic(eAfter);
			UIMgr.SetMsg(BData.GetStrings("ui_relic_change").Replace("[V1]", "<color=yellow>" + BData.GetRelic(eBefore).strName + "</color>").Replace("[V2]", "<color=yellow>" + BData.GetRelic(eAfter).strName + "</color>"), true, false, string.Empty);
		}
	}

	/// <summary>
	/// Returns false while pageDefence.obj is null, so it is safe to call outside that page.
	/// </summary>
	public static bool CheckGoddess(GoddessType type)
	{
		if (pageDefence.obj == null)
		{
			return false;
		}
		return pageDefence.obj.dictGoddess.ContainsKey(type);
	}

	/// <summary>
	/// Gives 0 when the page is null or the goddess is absent.
	/// </summary>
	public static float GetGoddessValue01(GoddessType type)
	{
		if (pageDefence.obj == null || !pageDefence.obj.dictGoddess.ContainsKey(type))
		{
			return 0f;
		}
		return pageDefence.obj.dictGoddess[type];
	}

	public static int GetGoddessValue01ToInt(GoddessType type)
	{
		// Rounds to the nearest int, so 2.6 gives 3.
		return Mathf.RoundToInt(GetGoddessValue01(type));
	}

	/// <summary>
	/// Collects the monsters whose dictSaveMonster value is 1 into a new list. Entries with any
	/// other value are left out.
	/// </summary>
	public static List<PlayerMonsterData> listSuccMonster
	{
		get
		{
			List<PlayerMonsterData> list = new List<PlayerMonsterData>();
			foreach (KeyValuePair<PlayerMonsterData, int> item in GC.current.dictSaveMonster)
			{
				if (item.Value == 1)
				{
					list.Add(item.Key);
				}
			}
			return list;
		}
	}

	/// <summary>
	/// The room counterpart: collects the entries of dictSaveRoom whose value is 1.
	/// </summary>
	public static List<PlayerAreaData> listSuccRoom
	{
		get
		{
			List<PlayerAreaData> list = new List<PlayerAreaData>();
			foreach (KeyValuePair<PlayerAreaData, int> item in GC.current.dictSaveRoom)
			{
				if (item.Value == 1)
				{
					list.Add(item.Key);
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Collects the entries whose value is 0. Values other than 0 or 1 appear in neither this list
	/// nor listSuccMonster.
	/// </summary>
	public static List<PlayerMonsterData> listSaveMonster
	{
		get
		{
			List<PlayerMonsterData> list = new List<PlayerMonsterData>();
			foreach (KeyValuePair<PlayerMonsterData, int> item in GC.current.dictSaveMonster)
			{
				if (item.Value == 0)
				{
					list.Add(item.Key);
				}
			}
			return list;
		}
	}

	/// <summary>
	/// Collects the rooms whose value is 0, and is built anew on each read like the others.
	/// </summary>
	public static List<PlayerAreaData> listSaveRoom
	{
		get
		{
			List<PlayerAreaData> list = new List<PlayerAreaData>();
			foreach (KeyValuePair<PlayerAreaData, int> item in current.dictSaveRoom)
			{
				if (item.Value == 0)
				{
					list.Add(item.Key);
				}
			}
			return list;
		}
	}
}
