/*
 * Computes base battle stats for monsters, the MW unit and heroes, and builds display text for
 * rooms, relics, skills and rebirth store entries by filling placeholder tokens in table strings.
 * CalcBaseStat is the single stat formula, and GetBaseStat and statMW only gather a unit's fields
 * to pass to it. The text builders read table rows from BData and shared bonus fields on GC, so
 * they reflect whatever those fields hold at call time. The relic helpers draw a random offer of
 * relic keys and grant one of them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using CALMENO;

public partial class GC : MonoBehaviour
{
	#region StaticCalc
	/// <summary>
	/// Builds stats in a fixed order: a merged skill list, flat stats, area and level-up bonuses,
	/// shared multipliers, per-skill changes, then upgrade and elite rates. Each multiplier acts on
	/// everything added before it, so moving a step changes the results.
	/// </summary>
	public static BattleStat CalcBaseStat(short sID, bool bUpgrade, int nUpgrade, bool isHero
		, bool isMW, int nLevel, byte byGrade, List<SkillKey> _listSkill
		, Dictionary<LevelUpKey, ObscuredInt> dictLevelUp
		, List<PlayerEquipmentData> listEquipment, long uAreaID = 0)
	{
		UnitData dataUnit = BData.GetUnit(sID);
		BattleStat stat = new BattleStat();
		// An upgraded unit counts as one level above its grade base here.
		int nLv = bUpgrade ? 1 : 0;
		stat.fActionSpd = 1.0f;


		// Skills from the unit and from all of its equipment are merged without duplicates, so a
		// skill held twice applies its effects only once.
		List<SkillKey> listSkill = new List<SkillKey>();

		for (int i = 0; i < _listSkill.Count; i++)
		{
			if (listSkill.Contains(_listSkill[i])) continue;
			listSkill.Add(_listSkill[i]);
		}

		for (int i = 0; i < listEquipment.Count; i++)
		{
			for (int j = 0; j < listEquipment[i].listSkill.Count; j++)
			{

				if (listSkill.Contains(listEquipment[i].listSkill[j])) continue;
				listSkill.Add(listEquipment[i].listSkill[j]);
			}
		}


		//유닛
		if (!isHero)
		{
			// Only the first equipment item adds flat HP, attack and defence. For example, fHPBase
			// 100 and fHPGrow 10, upgraded (nLv 1), with byGrade 3 against a table grade of 2,
			// gives 100 + 10 × 2 = 120 before equipment.
			stat.fCalcHP = dataUnit.fHPBase + dataUnit.fHPGrow * (nLv + (byGrade - dataUnit.byGrade))
				+ (listEquipment.Count > 0 ? BData.GetEquipment(listEquipment[0].sID).nHP : 0);
			stat.fCalcAtk = dataUnit.fATKBase + dataUnit.fATKGrow * (nLv + (byGrade - dataUnit.byGrade))
				+ (listEquipment.Count > 0 ? BData.GetEquipment(listEquipment[0].sID).nAttack : 0);
			stat.fCalcDef = dataUnit.fDEFBase + dataUnit.fDEFGrow * (nLv + (byGrade - dataUnit.byGrade))
				+ (listEquipment.Count > 0 ? BData.GetEquipment(listEquipment[0].sID).nDefence : 0);

			// If this lookup yields null and the unit is MW, the area at current.uDLRoom is used
			// instead. Other units without an area get no area bonus.
			BattleAreaData battleArea = GetBattleAreaData(uAreaID);
			if (isMW && battleArea == null)
				battleArea = GetBattleAreaData(current.uDLRoom);
			if (battleArea != null)
			{
				stat.fCalcAtk += battleArea.fMonsterAtkBonus;
				stat.fCalcDef += battleArea.fMonsterDefBonus;
				stat.fCalcHP += battleArea.fMonsterHPBonus;
			}
			// MW adds per-level growth and its own stat gains and acts twice as fast. It then
			// takes both the shared unit bonuses and the multipliers that apply only to MW.
			if (isMW)
			{
				stat.fCalcHP += dataUnit.fHPGrow * nLevel + GetMWStat(BuffKey.eHP);
				stat.fCalcAtk += dataUnit.fATKGrow * nLevel + GetMWStat(BuffKey.eAttack);
				stat.fCalcDef += dataUnit.fDEFGrow * nLevel + GetMWStat(BuffKey.eDefence);
				stat.fActionSpd *= 2.0f;

				// Each flat shared bonus is added before its rate is applied, so the rate scales
				// the bonus too.
				stat.fCalcHP += fUnitBonusHP;
				stat.fCalcHP *= fUnitBonusHPRate;
				stat.fCalcAtk += fUnitBonusAtk;
				stat.fCalcAtk *= fUnitBonusAtkRate;
				stat.fCalcDef += fUnitBonusDef;
				stat.fCalcDef *= fUnitBonusDefRate;

				stat.fCalcHP *= fMWBonusHP;
				stat.fCalcAtk *= fMWBonusAtk;
				stat.fCalcDef *= fMWBonusDef;
			}
			else
			{
				ObscuredInt ct;
				// These loops walk LevelUpKey ranges by enum value, so they count only keys
				// declared between the bounds and skip any key outside them. Each level taken adds
				// its table value times the count stored for it.
				for (LevelUpKey k = LevelUpKey.eLVHP1; k <= LevelUpKey.eLVHP3; k++)
				{
					if (dictLevelUp.TryGetValue(k, out ct))
						stat.fCalcHP += BData.GetLevelUp(k).fValue * ct;
				}
				for (LevelUpKey k = LevelUpKey.eLVATK1; k <= LevelUpKey.eLVATK7; k++)
				{
					if (dictLevelUp.TryGetValue(k, out ct))
						stat.fCalcAtk += BData.GetLevelUp(k).fValue * ct;
				}
				for (LevelUpKey k = LevelUpKey.eLVDEF1; k <= LevelUpKey.eLVDEF11; k++)
				{
					if (dictLevelUp.TryGetValue(k, out ct))
						stat.fCalcDef += BData.GetLevelUp(k).fValue * ct;
				}
				stat.fCalcHP += fUnitBonusHP;
				stat.fCalcHP *= fUnitBonusHPRate;
				stat.fCalcAtk += fUnitBonusAtk;
				stat.fCalcAtk *= fUnitBonusAtkRate;
				stat.fCalcDef += fUnitBonusDef;
				stat.fCalcDef *= fUnitBonusDefRate;

				// These relic boosts scale with arrRoomCount[3]. For example, 2 rooms there and a
				// relic value of 0.1 multiply attack by 1.2.
				if (CheckRelic(RelicKey.eMawangAtkByShrineCnt))
				{
					stat.fCalcAtk *= 1.0f + arrRoomCount[3] * GetRelicValue01(RelicKey.eMawangAtkByShrineCnt);
				}
				if (CheckRelic(RelicKey.eMawangDefByShrineCnt))
				{
					stat.fCalcDef *= 1.0f + arrRoomCount[3] * GetRelicValue01(RelicKey.eMawangDefByShrineCnt);
				}
			}

			// Area rates come last in the unit path, after all flat additions, so they scale
			// equipment, level-up and shared bonuses together. The two attack rates multiply each
			// other.
			if (battleArea != null)
			{
				stat.fCalcAtk *= battleArea.fMonsterAtkBonusRate * battleArea.fMonsterAtkBonusRate2;
				stat.fCalcDef *= battleArea.fMonsterDefBonusRate;
				stat.fCalcHP *= battleArea.fMonsterHPBonusRate;
				stat.fActionSpd *= (1.0f + battleArea.fMonsterAspBonusRate);
			}
		}
		//용사
		else
		{
			// Heroes take only base HP and attack times the shared hero factors, 1.5 times more in
			// a boss battle, and have no defence. Level, grade and equipment stats are not used
			// for them.
			float fULA = eBattleType == TaskKey.eBossBattle ? 1.5f : 1.0f;

			stat.fCalcHP = dataUnit.fHPBase * fHeroHealth * fULA;
			stat.fCalcAtk = dataUnit.fATKBase * fHeroAttack * fULA;

			stat.fActionSpd *= fHeroSpeed;
			stat.fCalcDef = 0.0f;
		}

		// Elite skill values are summed here and applied once after the loop, instead of
		// compounding per skill.
		float fEliteBonusRate = 0.0f;
		SkillData dataSkill;
		int nInc = 0;
		for (int i = 0; i < listSkill.Count; i++)
		{
			dataSkill = BData.GetSkill(listSkill[i]);
			switch (dataSkill.eID)
			{
				case SkillKey.eEliteAsura:
				case SkillKey.eFallenEliteAsura:
					fEliteBonusRate += dataSkill.fValue02;
					break;
				case SkillKey.eBlaster:
				case SkillKey.eFallenEliteJudicator:
				case SkillKey.eFallenBlaster:
					stat.fActionSpd *= (1.0f - dataSkill.fValue01);
					break;
				case SkillKey.eFallenEliteHeavyGunner:
					stat.fCalcAtk *= (1 - dataSkill.fValue01);
					break;
				case SkillKey.eCerberos:
					stat.fCalcAtk *= (1f - dataSkill.fValue02);
					break;
				case SkillKey.eFallenSaint:
					stat.fCalcHP *= (1f + dataSkill.fValue02);
					break;
				case SkillKey.eHeavyGunner:
				case SkillKey.eRush:
					stat.fActionSpd *= (1f + dataSkill.fValue01);
					stat.fCalcAtk *= (1f - dataSkill.fValue02);
					break;
			}

			// Start-buff scaling reads the attack reached so far, so an earlier skill in the list
			// that changes attack changes later bonuses. For example, a factor of 0.25 on attack
			// 41 adds CeilToInt(10.25) = 11 plus the flat value.
			for (int j = 0; j < dataSkill.arrStartBuffKey.Length; j++)
			{
				nInc = Mathf.CeilToInt(dataSkill.arrStartBuffAtkFac[j] * stat.fCalcAtk);
				switch (dataSkill.arrStartBuffKey[j])
				{
					case BuffKey.eAttack:
						stat.fCalcAtk += dataSkill.arrStartBuffValue[j] + nInc;
						break;
					case BuffKey.eDefence:
						stat.fCalcDef += dataSkill.arrStartBuffValue[j] + nInc;
						break;
					case BuffKey.eHP:
						stat.fCalcHP += dataSkill.arrStartBuffValue[j] + nInc;
						break;
				}
			}
		}

		if (nUpgrade > 0)//멸마 강화도 적용
		{
			// The upgrade count is capped at 10. For example, nUpgrade 12 with
			// fMonPowerUpPerUpgrade 0.05 scales HP, attack and defence by 1.5.
			float _value = (nUpgrade > 10 ? 10 : nUpgrade) * fMonPowerUpPerUpgrade;
			stat.fCalcHP *= (1.0f + _value);
			stat.fCalcAtk *= (1.0f + _value);
			stat.fCalcDef *= (1.0f + _value);
		}
		// The summed elite rate also raises action speed, which the upgrade bonus does not.
		if (fEliteBonusRate > 0.0f)
		{
			stat.fCalcHP *= (1.0f + fEliteBonusRate);
			stat.fCalcAtk *= (1.0f + fEliteBonusRate);
			stat.fCalcDef *= (1.0f + fEliteBonusRate);

			stat.fActionSpd *= (1.0f + fEliteBonusRate);
		}
		
		return stat;
	}

	/// <summary>
	/// The extra arguments add to the unit's own values: bUpg forces the upgraded level and nUpg is
	/// added to nUpgrade, which lets callers preview an upgrade. A data object that is
	/// current.dataMW takes the MW path regardless of isMW. A given listSkill replaces the unit's
	/// own skills.
	/// </summary>
	public static BattleStat GetBaseStat(PlayerMonsterData data, bool bUpg, int nUpg = 0, bool isMW = false, List<SkillKey> listSkill = null)
	{
		return GC.CalcBaseStat(data.sID, data.bUpgrade || bUpg, data.nUpgrade + nUpg, false, data == current.dataMW || isMW
						, data.nLevel, data.byGrade, listSkill ?? data.listSkill, data.dictLevelUp, data.listNewEquipment, data.uBattleArea
						);
	}

	/// <summary>
	/// Recomputed on every read. Passing area 0 makes CalcBaseStat fall back to current.uDLRoom for
	/// area bonuses. With no MW set, it returns fixed stats instead.
	/// </summary>
	public static BattleStat statMW
	{
		get
		{
			if (current.dataMW != null)
			{
				return GC.CalcBaseStat(current.dataMW.sID, current.dataMW.bUpgrade, current.dataMW.nUpgrade, false, true
					, current.dataMW.nLevel, current.dataMW.byGrade, current.dataMW.listSkill
					, current.dataMW.dictLevelUp, current.dataMW.listNewEquipment, 0
					);
			}
			return
				new BattleStat()
				{
					fActionSpd = 1.0f,
					fCalcHP = 100,
					fCalcAtk = 30,
					fCalcDef = 10
				};
		}
	}


	#endregion

	#region 설명
	/// <summary>
	/// Expects "TYPE,value": for example, "INT,5" gives a boxed 5. An unknown type name returns
	/// null, while a bad value makes Parse or Enum.Parse throw. Text after a second comma is
	/// ignored.
	/// </summary>
	public static object ConvertEventValue(string strVal)
	{
		var arrVal = strVal.Split(',');
		if (arrVal[0].Equals("RELICKEY")) return (RelicKey)Enum.Parse(typeof(RelicKey), arrVal[1]);
		else if (arrVal[0].Equals("BUFFKEY")) return (BuffKey)Enum.Parse(typeof(BuffKey), arrVal[1]);
		else if (arrVal[0].Equals("SHORT")) return short.Parse(arrVal[1]);
		else if (arrVal[0].Equals("ROOMKEY")) return (RoomKey)Enum.Parse(typeof(RoomKey), arrVal[1]);
		else if (arrVal[0].Equals("INT")) return int.Parse(arrVal[1]);
		else if (arrVal[0].Equals("FLOAT")) return float.Parse(arrVal[1]);

		return null;
	}

	/// <summary>
	/// Returns the shared array itself, so writes by the caller change the counts that the stat
	/// formulas read.
	/// </summary>
	public static int[] GetRoomCount()
	{
		return arrRoomCount;
	}

	/// <summary>
	/// An upgrade preview raises nLv by two before the room values are computed. The second value
	/// uses the level only, not nUpg.
	/// </summary>
	public static string GetRoomDesc(RoomKey eID, int nLv = 0, bool bUpg = false, int nUpg = 0)
	{
		if (bUpg)
		{
			nLv++;
			nLv++;
		}

		return
			GetRoomDesc(eID, GetRoomDamage(eID, nLv, nUpg), GetRoomValue1(eID, nLv, nUpg), GetRoomValue2(eID, nLv)
				, GetRoomBuffValue(eID, nLv, nUpg), bUpg, nUpg
				);
	}
	/// <summary>
	/// Uses the area's already calculated values, including buff values that area bonuses have
	/// changed.
	/// </summary>
	public static string GetRoomDesc(BattleAreaData bData, bool bUpg = false, int nUpg = 0,
		bool bCompareVal1 = false, bool bCompaireVal2 = false, bool bCompareDmg = false, bool bCompareMaxSoul = false)
	{
		return GetRoomDesc(bData.eRoomID, bData.fDamage, bData.fValue1, bData.fValue2, bData.arrBuffValue, bUpg, nUpg,
			bCompareVal1, bCompaireVal2, bCompareDmg, bCompareMaxSoul);
	}
	/// <summary>
	/// 멸마의 방 설명 텍스트 얻기
	/// </summary>
	public static string GetRoomDesc(RoomKey eID, float fDmg, float fV1, float fV2, int[] arrBuffValue, bool bUpg, int nUpg = 0
		, bool bCompareVal1 = false, bool bCompaireVal2 = false, bool bCompareDmg = false, bool bCompareMaxSoul = false)
	{
		RoomData data = BData.GetRoom(eID);
		string strDesc = data.strDesc;

		List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);
		for (int i = 0; i < listBuff.Count; i++)
		{
			strDesc = strDesc.Replace(listBuff[i].strReplace, "<color='orange'>" + BData.GetStrings(listBuff[i].strName) + "</color>");
		}

		// Prison rooms add the rebirth store factor, truncated to a whole number, to the first
		// value.
		if (data.bPrison)
			fV1 += (int)GetRebirthStoreFactor(ValueKey.eSavePrisonerPro);

		// Altar rooms show max soul with shared bonuses. For example, fV2 10, nMaxSoulBonus 5 and
		// rate 0 give round(15 × 1) = 15; a rate above zero multiplies instead.
		if (data.bAlter)
			fV2 = Mathf.RoundToInt((fV2 + nMaxSoulBonus) * (fMaxSoulBonusRate > 0 ? fMaxSoulBonusRate : 1f));

		// Each token is filled through the strUpg or strNoUpg template at its [TEXT] mark. The
		// upgrade look is chosen when the matching grow value is positive during an upgrade, or
		// when its compare flag is set. Damage always shows as a range starting at 1.
		strDesc = strDesc.Replace("[V1]", (
			(bUpg && data.fGrow01 > 0 || bCompareVal1) ? strUpg : strNoUpg).Replace("[TEXT]", fV1.ToString("N0")))
			.Replace("[V1P]", ((bUpg && data.fGrow01 > 0 || bCompareVal1) ? strUpg : strNoUpg).Replace("[TEXT]", fV1.ToString("P0")))
			.Replace("[V2]", ((bUpg && data.fGrow02 > 0 || bCompaireVal2) ? strUpg : strNoUpg).Replace("[TEXT]", fV2.ToString("N0")))
			.Replace("[V2P]", ((bUpg && data.fGrow02 > 0 || bCompaireVal2) ? strUpg : strNoUpg).Replace("[TEXT]", fV2.ToString("P0")))
			.Replace("[DMG]", ((bUpg && data.fDamageGrow > 0 || bCompareDmg) ? strUpg : strNoUpg).Replace("[TEXT]", 1.ToString("N0") + "~" + fDmg.ToString("N0")))
			.Replace("[MAX_SOUL]", ((bUpg && data.fGrow02 > 0 || bCompareMaxSoul) ? strUpg : strNoUpg).Replace("[TEXT]", fV2.ToString("N0")))
			.Replace("[SOUL]", BData.GetStrings("ui_soul"));


		// Buff tokens are numbered from the second one: index 0 fills [BV] and index 1 fills
		// [BV2]. arrBuffGrow must be at least as long as arrBuffValue.
		for (int i = 0; i < arrBuffValue.Length; i++)
		{
			strDesc = strDesc.Replace("[BV" + (i == 0 ? string.Empty : (i + 1).ToString()) + "]",
				(bUpg && data.arrBuffGrow[i] > 0 ? strUpg : strNoUpg).Replace("[TEXT]", arrBuffValue[i].ToString("N0")));
		}

		return strDesc;
	}
	/// <summary>
	/// Colours buff and power tokens first, then fills the values. A positive fV1Lv appends a
	/// per-level text to both [V1] and [V1P].
	/// </summary>
	public static string GetRelicDesc(RelicKey eID)
	{
		RelicData data = BData.GetRelic(eID);

		string strDesc = data.strDesc;

		List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);
		for (int i = 0; i < listBuff.Count; i++)
		{
			strDesc = strDesc.Replace(listBuff[i].strReplace, "<color='orange'>"+ BData.GetStrings(listBuff[i].strName) + "</color>");
		}

		List<PowerData> listPower = new List<PowerData>(BData.dictPower.Values);
		for (int i = 0; i < listPower.Count; i++)
		{
			strDesc = strDesc.Replace(listPower[i].strReplace, "<color='orange'>'"+ BData.GetStrings("UI0124") + " : "
				+ BData.GetStrings(listPower[i].strName) + "'</color>");
		}

		string strV1Lv = string.Empty;
		if (data.fV1Lv > 0)
		{
			// The format ###0.0# keeps one or two decimals, so 2 shows as 2.0 and 1.25 as 1.25.
			strV1Lv = BData.GetStrings("UI0266").Replace("[V1]", data.fV1Lv.ToString("###0.0#"));
		}


		strDesc = strDesc.Replace("[V1]", data.fValue01.ToString("N0") + strV1Lv).Replace("[V1P]", data.fValue01.ToString("P0") + strV1Lv)
			.Replace("[V2]", data.fValue02.ToString("N0")).Replace("[V2P]", data.fValue02.ToString("P0"))
			.Replace("[MANACRYSTAL]", "<color='cyan'>" + BData.GetStrings("UI0125") + "</color>").Replace("[EMPTY_MANACRYSTAL]", "<color='cyan'>" + BData.GetStrings("UI0126") + "</color>");
		return strDesc;
	}

	/// <summary>
	/// fDmg scales only the [VATK] figure. For example, fValueAtk 1.5 and fDmg 40 show 60 followed
	/// by the 1.5 factor.
	/// </summary>
	public static string GetSkillDesc(SkillKey eID, float fDmg = 1.0f)
	{
		SkillData data = BData.GetSkill(eID);
		string strDesc = string.Empty;

		// Skills other than ePlayerSelf get a labelled first line.
		if (data.eType != SkillType.ePlayerSelf)
		{
			strDesc += "(" + BData.GetStrings("UI0340") + ")\n";
		}

		strDesc += data.strDesc;

		List<BuffData> listBuff = new List<BuffData>(BData.dictBuff.Values);
		for (int i = 0; i < listBuff.Count; i++)
		{
			strDesc = strDesc.Replace(listBuff[i].strReplace, "<color='orange'>" + BData.GetStrings(listBuff[i].strName) + "</color>");
		}


		// Attack-factor suffixes appear only when fAtkFac is positive, and [DMG] and [HEAL] share
		// that same factor.
		strDesc = strDesc.Replace("[DMG]", data.fDamage.ToString("N0")
			+ (data.fAtkFac > 0 ? "(+" + data.fAtkFac.ToString("##0.0#") + BData.GetStrings("UI0094") + ")" : string.Empty))
			.Replace("[HEAL]", data.fHeal.ToString("N0")
			+ (data.fAtkFac > 0 ? "(+" + data.fAtkFac.ToString("##0.0#") + BData.GetStrings("UI0094") + ")" : string.Empty))
			.Replace("[CHARGE]", data.nCharge.ToString("N0"))
			.Replace("[REPEAT]", data.nRepeat.ToString("N0"))
			.Replace("[VATK]", (data.fValueAtk * fDmg).ToString("N0") + "(=" + data.fValueAtk.ToString("N1") + BData.GetStrings("UI0094") + ")")
			.Replace("[V1]", data.fValue01.ToString("N0") + (data.fV1LvFac > 0 ? "(+" + data.fV1LvFac.ToString("##0.0#") + BData.GetStrings("UI0123") + ")" : string.Empty)).Replace("[V1P]", data.fValue01.ToString("P0"))
			.Replace("[V2]", data.fValue02.ToString("N0")).Replace("[V2P]", data.fValue02.ToString("P0"));

		for (int i = 0; i < data.arrBuffValue.Length; i++)
		{
			strDesc = strDesc.Replace("[BV" + (i == 0 ? string.Empty : (i + 1).ToString()) + "]",
				data.arrBuffValue[i].ToString() + (data.arrBuffAtkFac[i] > 0 ? "(+" + data.arrBuffAtkFac[i].ToString("##0.0#") + BData.GetStrings("UI0094") + ")" : string.Empty));
		}

		// Start-buff tokens follow the same numbering as buff tokens, with the prefix SBV.
		for (int i = 0; i < data.arrStartBuffValue.Length; i++)
		{
			strDesc = strDesc.Replace("[SBV" + (i == 0 ? string.Empty : (i + 1).ToString()) + "]",
				data.arrStartBuffValue[i].ToString()
				+ (data.arrStartBuffAtkFac[i] > 0 ? "(+" + data.arrStartBuffAtkFac[i].ToString("##0.0#") + BData.GetStrings("UI0094") + ")" : string.Empty));
		}

		return strDesc;
	}


	/// <summary>
	/// Picks the template by sub-category. Skin and torture unlocks build their text from strName,
	/// and sub-categories without a branch return strDesc unchanged.
	/// </summary>
	public static string GetRebirthStoreDesc(ValueKey eKey)
	{
		RebirthStoreData data = BData.GetRebirthStore(eKey);
		string strDesc = string.Empty;
		if (data.eSubCategory == RebirthStoreCategory.ePublic || data.eSubCategory == RebirthStoreCategory.eFunction
			|| data.eSubCategory == RebirthStoreCategory.eWakeMW)
		{
			strDesc = data.strDesc;

			// Each listed key maps to one fixed unit ID in the unit table. For keys not listed,
			// [UNIT_NAME] stays in the text.
			switch (data.eKey)
			{
				case ValueKey.eMWBonusExp1001:
				case ValueKey.eLilithWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1001).strName);
					break;
				case ValueKey.eMWBonusExp1002:
				case ValueKey.eElizabethWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1002).strName);
					break;
				case ValueKey.eMWBonusExp1003:
				case ValueKey.eRebeccaWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1003).strName);
					break;
				case ValueKey.eMWBonusExp1004:
				case ValueKey.eEmmaWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1004).strName);
					break;
				case ValueKey.eMWBonusExp1005:
				case ValueKey.eTaniaWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1005).strName);
					break;
				case ValueKey.eMWBonusExp1006:
				case ValueKey.eFloriaWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1006).strName);
					break;
				case ValueKey.eMWBonusExp1007:
				case ValueKey.eMarielleWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1007).strName);
					break;
				case ValueKey.eIreaWake:
				case ValueKey.eMWBonusExp1008:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1008).strName);
					break;						
				case ValueKey.eMWBonusExp1009:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1009).strName);
					break;
			}

			// Torture bonus entries are found by their enum name containing eTortureBonus.
			// strValue must then name a TortureToolKey, or Enum.Parse throws.
			if (data.eKey.ToString().Contains("eTortureBonus"))
				strDesc = strDesc.Replace("[TORTURE_NAME]", BData.GetTortureToolData((TortureToolKey)Enum.Parse(typeof(TortureToolKey), data.strValue)).strName);

			// [V1] uses fValue's default ToString, while [V1P] shows it as a whole percent.
			strDesc = strDesc.Replace("[V1]", "<color='yellow'>" + data.fValue + "</color>")
				.Replace("[V1P]", "<color='yellow'>" + data.fValue.ToString("P0") + "</color>");
		}
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockUnit)
		{
			strDesc = data.strDesc.Replace("[UNIT_NAME]", BData.GetUnit((short)data.fValue).strName);
		}
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockRoom)
		{
			strDesc = data.strDesc.Replace("[ROOM_NAME]", BData.GetRoom((RoomKey)Enum.Parse(typeof(RoomKey), data.strValue)).strName);
		}
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockRelic)
		{
			strDesc = data.strDesc.Replace("[RELIC_NAME]", BData.GetRelic((RelicKey)Enum.Parse(typeof(RelicKey), data.strValue)).strName);
		}
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockEvent)
		{
			strDesc = data.strDesc.Replace("[EVENT_NAME]", BData.GetEvent((EventKey)Enum.Parse(typeof(EventKey), data.strValue)).strName);
		}
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockEquip)
		{
			strDesc = data.strDesc.Replace("[EQUIPMENT_NAME]", BData.GetEquipment((short)data.fValue).strName);
		}
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockSkin)
		{
			strDesc = data.strName.Replace("[SKIN_NAME]", BData.GetUnitSkinData((UnitSkinKey)Enum.Parse(typeof(UnitSkinKey), data.strValue)).strName);
		}
		else if(data.eSubCategory == RebirthStoreCategory.eUnlockTorture)
		{
			strDesc = data.strName.Replace("[TORTURE_NAME]", BData.GetTortureToolData((TortureToolKey)Enum.Parse(typeof(TortureToolKey), data.strValue)).strName);
		}
		else
		{
			strDesc = data.strDesc;
		}

		return strDesc;
	}

	/// <summary>
	/// Mirrors GetRebirthStoreDesc but fills strName. eUnlockMW also resolves a unit name, and
	/// event unlocks return the event name alone.
	/// </summary>
	public static string GetRebirthStoreName(ValueKey eKey)
	{
		RebirthStoreData data = BData.GetRebirthStore(eKey);
		string strDesc = string.Empty;
		if (data.eSubCategory == RebirthStoreCategory.eUnlockUnit || data.eSubCategory == RebirthStoreCategory.eUnlockMW)
			strDesc = data.strName.Replace("[UNIT_NAME]", BData.GetUnit((short)data.fValue).strName);
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockRoom)
			strDesc = data.strName.Replace("[ROOM_NAME]", BData.GetRoom((RoomKey)Enum.Parse(typeof(RoomKey), data.strValue)).strName);
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockRelic)
			strDesc = data.strName.Replace("[RELIC_NAME]", BData.GetRelic((RelicKey)Enum.Parse(typeof(RelicKey), data.strValue)).strName);
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockWorld)
			strDesc = data.strName.Replace("[WORLD_NAME]", BData.GetWorld((WorldKey)Enum.Parse(typeof(WorldKey), data.strValue)).strName);
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockEvent)
			strDesc = BData.GetEvent((EventKey)Enum.Parse(typeof(EventKey), data.strValue)).strName;
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockTorture)
			strDesc = data.strName.Replace("[TORTURE_NAME]", BData.GetTortureToolData((TortureToolKey)Enum.Parse(typeof(TortureToolKey), data.strValue)).strName);
		else if (data.eSubCategory == RebirthStoreCategory.ePublic || data.eSubCategory == RebirthStoreCategory.eFunction
			|| data.eSubCategory == RebirthStoreCategory.eWakeMW)
		{
			strDesc = data.strName;
			switch (data.eKey)
			{
				case ValueKey.eMWBonusExp1001:
				case ValueKey.eLilithWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1001).strName);
					break;
				case ValueKey.eMWBonusExp1002:
				case ValueKey.eElizabethWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1002).strName);
					break;
				case ValueKey.eMWBonusExp1003:
				case ValueKey.eRebeccaWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1003).strName);
					break;
				case ValueKey.eMWBonusExp1004:
				case ValueKey.eEmmaWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1004).strName);
					break;
				case ValueKey.eMWBonusExp1005:
				case ValueKey.eTaniaWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1005).strName);
					break;
				case ValueKey.eMWBonusExp1006:
				case ValueKey.eFloriaWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1006).strName);
					break;
				case ValueKey.eMWBonusExp1007:
				case ValueKey.eMarielleWake:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1007).strName);
					break;
				case ValueKey.eIreaWake:
				case ValueKey.eMWBonusExp1008:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1008).strName);
					break;
				case ValueKey.eMWBonusExp1009:
					strDesc = strDesc.Replace("[UNIT_NAME]", BData.GetUnit(1009).strName);
					break;
			}

			if (data.eKey.ToString().Contains("eTortureBonus"))
				strDesc = strDesc.Replace("[TORTURE_NAME]", BData.GetTortureToolData((TortureToolKey)Enum.Parse(typeof(TortureToolKey), data.strValue)).strName);
		}		
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockEquip)
			strDesc = data.strName.Replace("[EQUIPMENT_NAME]", BData.GetEquipment((short)data.fValue).strName);
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockSkill)
			strDesc = data.strName.Replace("[SKILL_NAME]", BData.GetSkill((SkillKey)Enum.Parse(typeof(SkillKey), data.strValue)).strName);
		else if (data.eSubCategory == RebirthStoreCategory.eUnlockSkin)
			strDesc = data.strName.Replace("[SKIN_NAME]", BData.GetUnitSkinData((UnitSkinKey)Enum.Parse(typeof(UnitSkinKey), data.strValue)).strName);
		else
			strDesc = data.strName;

		return strDesc;
	}


	#endregion Formatting


	/// <summary>
	/// Grants one key picked uniformly from a fresh listRandomRelic draw. pageDefence.obj must
	/// exist whenever a key is chosen.
	/// </summary>
	public static void AddRandomRelic()
	{
		var lstRandomRelicKey = listRandomRelic;

		if (lstRandomRelicKey.Count == 0)
		{
			return;
		}
		else
		{
			var eRelicKey = lstRandomRelicKey[GetRandom(0, lstRandomRelicKey.Count)];

			if (eRelicKey != RelicKey.eNone)
				pageDefence.obj.GetRelic(eRelicKey);
		}
	}

	/// <summary>
	/// Builds a new offer on every read: up to five relics drawn without repeats from the unlocked
	/// relics of grades 0 to 2.
	/// </summary>
	public static List<RelicKey> listRandomRelic
	{
		get
		{
			var lstGradeListRelicData = new List<List<RelicData>>();
			{
				lstGradeListRelicData.Add(new List<RelicData>());
				lstGradeListRelicData.Add(new List<RelicData>());
				lstGradeListRelicData.Add(new List<RelicData>());
				lstGradeListRelicData[0].AddRange(BData.GetUnlockRelicByGrade(0));
				lstGradeListRelicData[1].AddRange(BData.GetUnlockRelicByGrade(1));
				lstGradeListRelicData[2].AddRange(BData.GetUnlockRelicByGrade(2));
			}

			var byGrade = new int[] { 0, 1, 2 };
			byte byCurrentGrade = 0;
			RelicData currentRelicData = null;

			var lstRelicKey = new List<RelicKey>();

			for (int i = 0; i < 5; i++)
			{
				byCurrentGrade = BData.GetRandomGrade(byGrade);
				// When the drawn grade has run out, the lowest grade with relics left is used. If
				// all grades are empty, the draw is skipped.
				if (lstGradeListRelicData[byCurrentGrade].Count <= 0)
				{
					if (lstGradeListRelicData[0].Count > 0)
						byCurrentGrade = 0;
					else if (lstGradeListRelicData[1].Count > 0)
						byCurrentGrade = 1;
					else if (lstGradeListRelicData[2].Count > 0)
						byCurrentGrade = 2;
					else
						continue;
				}

				currentRelicData = lstGradeListRelicData[byCurrentGrade][GetRandom(0, lstGradeListRelicData[byCurrentGrade].Count)];

				//리스트에 유물 추가
				lstRelicKey.Add(currentRelicData.eKey);

				//현재 리스트 제외
				lstGradeListRelicData[byCurrentGrade].Remove(currentRelicData);
			}

			// With fewer than three picks, one random entry of the repeatable relic list is
			// appended per element, drawn from the list as it shrinks.
			if (lstRelicKey.Count < 3)
			{
				var lstTemp = new List<RelicKey>();
				lstTemp.AddRange(BData.GetUnlockRepeatRelic());

				while (lstTemp.Count > 0)
				{
					lstRelicKey.Add(lstTemp[UnityEngine.Random.Range(0, lstTemp.Count)]);
					lstTemp.RemoveAt(0);
				}
			}

			return lstRelicKey;
		}
	}


}
