/*
 * Applies and reverses rebirth-store unlocks, grants relics with their effects, and reads relic
 * values, all against the static player state in GC.current and the data tables in BData. A
 * rebirth unlock records a per-item count inside its pack's player record and then dispatches on
 * the item's subcategory to an add or remove call. It optionally saves and then refreshes derived
 * data, in that order, and redraws pageTitle only when that page exists. Relic effects read their
 * numbers through the GetRelicValue getters, which return a value only for relics already in
 * dictRelic. Healing clamps the demon lord's HP and opens the game-over popup at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GC : MonoBehaviour {

	/// <summary>
	/// Grants one item eKey bought as part of pack ePackKey. It returns without changing anything
	/// when the player has no record for the pack or the item is not in the rebirth store table.
	/// </summary>
	public static void UnlockRebirthStoreItem(CALMENO.ValueKey ePackKey, CALMENO.ValueKey eKey, bool bRefresh = true, bool bSave = true)
	{
		CALMENO.PlayerRebirthStoreData tmpData = GC.GetPlayerRebirthStoreData(ePackKey);
		if(tmpData == null)
		{
			return;
		}

		if(!BData.dictRebirthStore.ContainsKey(eKey))
		{
			return;
		}

		// Counts are kept per item inside the pack's record: the first unlock stores 1 and a
		// second call raises it to 2.
		if(tmpData.dictDetail.ContainsKey(eKey))
			tmpData.dictDetail[eKey]++;
		else
			tmpData.dictDetail.Add(eKey, 1);

		// The subcategory picks the unlock list. eUnlockUnit and eUnlockEquip use the numeric
		// fValue, truncated to short. The other subcategories parse strValue as an enum member
		// name, and Enum.Parse throws if the text names no member. An unmatched subcategory only
		// changes the count.
		CALMENO.RebirthStoreData tmpRebirthData = BData.GetRebirthStore(eKey);
		if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockUnit)
		{
			GC.AddUserUnlockUnit((short)tmpRebirthData.fValue);
		}
		else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockRoom)
		{
			GC.AddUserUnlockRoom((CALMENO.RoomKey)Enum.Parse(typeof(CALMENO.RoomKey), tmpRebirthData.strValue));
		}
		else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockRelic)
		{
			GC.AddUserUnlockRelic((CALMENO.RelicKey)Enum.Parse(typeof(CALMENO.RelicKey), tmpRebirthData.strValue));
		}
		else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockWorld)
		{
			GC.AddUserUnlockWorld((CALMENO.WorldKey)Enum.Parse(typeof(CALMENO.WorldKey), tmpRebirthData.strValue));
		}
		else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockEvent)
		{
			GC.AddUserUnlockEvent((CALMENO.EventKey)Enum.Parse(typeof(CALMENO.EventKey), tmpRebirthData.strValue));
		}
		else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eWakeMW)
		{
			GC.AddUserUnlockUnitSkin((CALMENO.UnitSkinKey)Enum.Parse(typeof(CALMENO.UnitSkinKey), tmpRebirthData.strValue));
		}
		else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockSkill)
		{
			GC.AddUserUnlockUnitSkill ((CALMENO.SkillKey)Enum.Parse (typeof(CALMENO.SkillKey), tmpRebirthData.strValue));
		}
		else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockEquip)
		{
			GC.AddUserUnlockUnitEquipment ((short)tmpRebirthData.fValue);
		}
		else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockSkin) //2016.10.03 변신 스킨 구매로 스킨 얻는 것
		{
			// Besides unlocking the skin, this resets the last played skin of the demon lord that
			// owns the skin's unit to eNone.
			CALMENO.UnitSkinKey sEquipUnitSkin = (CALMENO.UnitSkinKey)Enum.Parse(typeof(CALMENO.UnitSkinKey), tmpRebirthData.strValue);
			GC.AddUserUnlockUnitSkin(sEquipUnitSkin);

			//2016.10.03 변신 스킨 구매로 스킨 얻는 것
			CALMENO.MawangKey sMawang = BData.GetSIDToMawangKey(BData.GetUnitSkinData(sEquipUnitSkin).sUnitIdx);
			GC.GetMWRebirthData(sMawang).eLastPlaySkin = CALMENO.UnitSkinKey.eNone;
		}
		else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockTorture)
		{
			GC.AddUserUnlockTortureTool((CALMENO.TortureToolKey)Enum.Parse(typeof(CALMENO.TortureToolKey), tmpRebirthData.strValue));
		}

		// Saving comes before the refresh, so the new count is persisted even when bRefresh is
		// false.
		if(bSave)
		{
			SaveManager.PlayerDataSave();
		}

		if(bRefresh)
		{
			BData.RefreshGameData();
			BData.ResetMWUnlockItem();

			//2016.10.04 로비 환생자료 사용했을때 테마 변경시에도 연속급여형 몬스터 Show Hide 상태 갱신 되도록
			if(pageTitle.obj != null)
			{
				// This flag is set only here for the title page to pick up; nothing else is
				// redrawn from this block.
				pageTitle.obj.bRefreshRebirthFactor = true;
			}
		}

		//연속급여형 테마도 풀때
		// A refreshed unlock also redraws the set-up's pages (a ban page lists unlocks), as a buy does.
		if(bRefresh || eKey == CALMENO.ValueKey.eSuccessionMon || eKey == CALMENO.ValueKey.eSuccessionMon2 || eKey == CALMENO.ValueKey.eSuccessionMon3 ||
			eKey == CALMENO.ValueKey.eSuccessionRoom || eKey == CALMENO.ValueKey.eSuccessionRoom2 || eKey == CALMENO.ValueKey.eSuccessionRoom3
			|| eKey == CALMENO.ValueKey.eMonsterBan || eKey == CALMENO.ValueKey.eMonsterContainer || eKey == CALMENO.ValueKey.eMonsterContainer2
			|| eKey == CALMENO.ValueKey.eRoomContainer || eKey == CALMENO.ValueKey.eRoomContainer2)
		{
			// InitState runs whenever bRefresh is true, and also for the succession, ban and
			// container keys even when bRefresh is false.
			if(pageTitle.obj != null)
			{
				pageTitle.obj.InitState();
			}
		}
	}

	/// <summary>
	/// Undoes one purchase of a pack identified by shop ID. It handles only eForbidden packs: it
	/// removes each listed item's count and unlock, then drops the shop purchase and one buy count.
	/// </summary>
	public static void LockRebirthStoreItem(CALMENO.ShopID eShopID, bool bRefresh = true, bool bSave = true)
	{
		// The shop ID is mapped by name, so a ValueKey member with the same name must exist or
		// Enum.Parse throws.
		CALMENO.ValueKey ePackKey = (CALMENO.ValueKey)Enum.Parse(typeof(CALMENO.ValueKey), eShopID.ToString());
		CALMENO.PlayerRebirthStoreData tmpData = GC.GetPlayerRebirthStoreData(ePackKey);
		if(tmpData == null)
		{
			return;
		}

		// Packs of any other category return here before any count is touched.
		CALMENO.RebirthStorePackData tmpPackData = BData.GetRebirthStorePackData(ePackKey);
		if(tmpPackData.eCategory != CALMENO.RebirthStoreCategory.eForbidden)
		{
			return;
		}

		// This snapshot fixes the order in which eMaseog packs are searched below, and that order
		// decides which pack gives up a count first.
		List<CALMENO.ValueKey> tmpListPack = new List<CALMENO.ValueKey>(BData.dictRebirthStorePack.Keys);
		bool bChangeTheme = false;

		for(int i = 0; i < tmpPackData.listDetail.Count; i++)
		{
			CALMENO.RebirthStoreData tmpRebirthData = BData.GetRebirthStore(tmpPackData.listDetail[i]);
			// A count that drops to zero or below is removed, so an absent key means zero: a count
			// of 2 becomes 1 and stays, while 1 becomes 0 and is removed.
			if(tmpData.dictDetail.ContainsKey(tmpRebirthData.eKey))
			{
				tmpData.dictDetail[tmpRebirthData.eKey]--;
				if(tmpData.dictDetail.ContainsKey(tmpRebirthData.eKey) && tmpData.dictDetail[tmpRebirthData.eKey] <= 0)
				{
					tmpData.dictDetail.Remove(tmpRebirthData.eKey);
				}
			}
			else
			{
				// When the forbidden pack does not hold the item, one count is taken from the
				// first eMaseog pack that reports a count above zero for it.
				CALMENO.ValueKey eValue = CALMENO.ValueKey.eNone;
				for(int j = 0; j < tmpListPack.Count; j++)
				{
					if(BData.GetRebirthStorePackData(tmpListPack[j]).eCategory == CALMENO.RebirthStoreCategory.eMaseog)
					{
						if(GC.GetPlayerRebirthStoreDetailCnt(tmpListPack[j], tmpRebirthData.eKey) > 0)
						{
							eValue = tmpListPack[j];
							break;
						}
					}
				}

				// When no pack holds the item, continue also skips the unlock removal and the
				// theme check for that item.
				if(eValue == CALMENO.ValueKey.eNone)
					continue;
				
				CALMENO.PlayerRebirthStoreData tmpPData = GC.GetPlayerRebirthStoreData(eValue);
				tmpPData.dictDetail[tmpRebirthData.eKey]--;

				if(tmpPData.dictDetail[tmpRebirthData.eKey] <= 0)
					tmpPData.dictDetail.Remove(tmpRebirthData.eKey);
			}

			// For eWakeMW, eIreaWake is left unlocked once challenge battle eCareMawang stage 2 is
			// cleared; that continue also skips the theme check below.
			if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockUnit)
			{
				GC.RemoveUserUnlockUnit((short)tmpRebirthData.fValue);
			}
			else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockRoom)
			{
				GC.RemoveUserUnlockRoom((CALMENO.RoomKey)Enum.Parse(typeof(CALMENO.RoomKey), tmpRebirthData.strValue));
			}
			else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockRelic)
			{
				GC.RemoveUserUnlockRelic((CALMENO.RelicKey)Enum.Parse(typeof(CALMENO.RelicKey), tmpRebirthData.strValue));
			}
			else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockWorld)
			{
				GC.RemoveUserUnlockWorld((CALMENO.WorldKey)Enum.Parse(typeof(CALMENO.WorldKey), tmpRebirthData.strValue));
			}
			else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockEvent)
			{
				GC.RemoveUserUnlockEvent((CALMENO.EventKey)Enum.Parse(typeof(CALMENO.EventKey), tmpRebirthData.strValue));
			}
			else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eWakeMW)
			{
				//2016.08.08 이레아 변신 열쇠에 따라 종자 선택 활성화를 위해
				if(tmpRebirthData.eKey == CALMENO.ValueKey.eIreaWake
					&& GC.CheckChallengeBattleClear(CALMENO.ChallengeBattleKey.eCareMawang, 2))
					continue;

				GC.RemoveUserUnlockUnitSkin((CALMENO.UnitSkinKey)Enum.Parse(typeof(CALMENO.UnitSkinKey), tmpRebirthData.strValue));
			}
			else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockSkill)
			{
				GC.RemoveUserUnlockUnitSkill ((CALMENO.SkillKey)Enum.Parse (typeof(CALMENO.SkillKey), tmpRebirthData.strValue));
			}
			else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockEquip)
			{
				GC.RemoveUserUnlockUnitEquipment ((short)tmpRebirthData.fValue);
			}
			else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockSkin) //2016.10.03 변신 스킨 구매로 스킨 얻는 것
			{
				GC.RemoveUserUnlockUnitSkin((CALMENO.UnitSkinKey)Enum.Parse(typeof(CALMENO.UnitSkinKey), tmpRebirthData.strValue));
			}
			else if(tmpRebirthData.eSubCategory == CALMENO.RebirthStoreCategory.eUnlockTorture)
			{
				GC.RemoveUserUnlockTortureTool((CALMENO.TortureToolKey)Enum.Parse(typeof(CALMENO.TortureToolKey), tmpRebirthData.strValue));
			}

			//연속 급여형 테마인지
			if(tmpRebirthData.eKey == CALMENO.ValueKey.eSuccessionMon || tmpRebirthData.eKey == CALMENO.ValueKey.eSuccessionMon2 || tmpRebirthData.eKey == CALMENO.ValueKey.eSuccessionMon3 ||
				tmpRebirthData.eKey == CALMENO.ValueKey.eSuccessionRoom || tmpRebirthData.eKey == CALMENO.ValueKey.eSuccessionRoom2 || tmpRebirthData.eKey == CALMENO.ValueKey.eSuccessionRoom3
				|| tmpRebirthData.eKey == CALMENO.ValueKey.eMonsterBan || tmpRebirthData.eKey == CALMENO.ValueKey.eMonsterContainer || tmpRebirthData.eKey == CALMENO.ValueKey.eMonsterContainer2
				|| tmpRebirthData.eKey == CALMENO.ValueKey.eRoomContainer || tmpRebirthData.eKey == CALMENO.ValueKey.eRoomContainer2)
			{
				// The redraw is deferred through bChangeTheme, so InitState runs once after the
				// save and refresh rather than per item.
				if(pageTitle.obj != null)
				{
					bChangeTheme = true;
				}
			}
		}

		// The purchase record and one buy count are removed once per call, however many items were
		// found.
		GC.RemoveShopPurchase(eShopID);
		GC.RemoveBuyRebirthStore(ePackKey, 1);
		if(bSave)
		{
			SaveManager.PlayerDataSave();
		}

		if(bRefresh)
		{
			BData.RefreshGameData();
			BData.ResetMWUnlockItem();

			//2016.10.04 로비 환생자료 사용했을때 테마 변경시에도 연속급여형 몬스터 Show Hide 상태 갱신 되도록
			if(pageTitle.obj != null)
			{
				pageTitle.obj.bRefreshRebirthFactor = true;
			}
		}

		// bChangeTheme was set only while pageTitle.obj existed during the loop.
		if(bChangeTheme)
		{
			pageTitle.obj.InitState();
		}
	}

	/// <summary>
	/// Removes the relic entry entirely, unlike InActiveRelic, which only lowers its count.
	/// </summary>
	public static void RemoveRelic(CALMENO.RelicKey eKey)
	{
		if(current.dictRelic.ContainsKey(eKey))
			current.dictRelic.Remove(eKey);

		if(eKey == CALMENO.RelicKey.eMaxSoulInc)
			uSoul = uSoul;

		if(pageDefence.obj != null)
		{
			pageDefence.obj.SetMessageBox(CALMENO.ItemType.eRelic, BData.GetRelic(eKey).strName, "remove");
		}
	}

	/// <summary>
	/// Adds or restacks a relic and applies its immediate effect. A looping relic adds 1 to its
	/// count, while a single relic is reset to 1. The entry is written before the effects because
	/// GetRelicValue01ToInt returns 0 for relics not yet in dictRelic.
	/// </summary>
	public static void AddRelic(CALMENO.RelicKey eKey)
	{
		if(!current.dictRelic.ContainsKey(eKey))
		{
			current.dictRelic.Add(eKey, 1);
		}
		else
		{
			if(BData.GetRelic(eKey).bLoop)
				current.dictRelic[eKey] = current.dictRelic[eKey] +1 ;
			else //단독형 중복 회수는 초기화
				current.dictRelic[eKey] = 1 ;
		}

		AddItemLog(CALMENO.ItemType.eRelic, eKey);

		switch(eKey)
		{
		case CALMENO.RelicKey.eApple:
		case CALMENO.RelicKey.eGrape:
		case CALMENO.RelicKey.eOrange:
		case CALMENO.RelicKey.eBiscuit:
			AddMWStat(CALMENO.BuffKey.eHP, GetRelicValue01ToInt(eKey));
			break;
		case CALMENO.RelicKey.eSpanner:
			// The negated value is passed, so this relic lowers attack.
			AddMWStat(CALMENO.BuffKey.eAttack, -GetRelicValue01ToInt(eKey));
			break;
		case CALMENO.RelicKey.eLifePotion:
			HealMawangByRate(1f);
			break;
		case CALMENO.RelicKey.eUnknowRelic17: //희망의 씨앗
			GC.nGold += GC.GetRelicValue01ToInt(CALMENO.RelicKey.eUnknowRelic17);

			// This is a one-time relic: after paying gold its count drops by one, so from a count
			// of 1 CheckRelic turns false.
			InActiveRelic(eKey); //1회용
			break;
		case CALMENO.RelicKey.eUnknowRelic3: //베스트 오브 프렌즈
			// Here the count is overwritten with value01, so the stored count serves as the number
			// of charges.
			GC.current.dictRelic[eKey] = GetRelicValue01ToInt(eKey);
			break;
		case CALMENO.RelicKey.eGetMana1: //천재 경영인
			GC.nMaxMana += GetRelicValue01ToInt(CALMENO.RelicKey.eGetMana1);
			break;
		case CALMENO.RelicKey.eGetMana2: //망가진 에너지탭
			GC.nMaxMana += GetRelicValue01ToInt(CALMENO.RelicKey.eGetMana2);
			break;
		case CALMENO.RelicKey.eGetMana3: //충전용 수정
			GC.nMaxMana += GetRelicValue01ToInt(CALMENO.RelicKey.eGetMana3);
			break;
		case CALMENO.RelicKey.eBiography:
			GC.current.dictRelic[eKey] = GetRelicValue01ToInt(eKey);
			break;
		case CALMENO.RelicKey.eLittleCoin: //동전 한 닢
			GC.nGold += GetRandom(GetRelicValue01ToInt(CALMENO.RelicKey.eLittleCoin), GetRelicValue02ToInt(CALMENO.RelicKey.eLittleCoin));
			break;
		case CALMENO.RelicKey.eCompleteRandomBook: //즉시 책 읽기
			// A candidate book is one not fully read whose prerequisite is eNone or fully read;
			// one candidate is picked at random and read at once, and none are read when no
			// candidates exist.
			List<CALMENO.PlayerBookData> tmpListPBook = new List<CALMENO.PlayerBookData>(GC.current.dictBook.Values);
			List<CALMENO.PlayerBookData> tmpPBookValidate = new List<CALMENO.PlayerBookData>();

			for(int i = 0; i < tmpListPBook.Count; i++)
			{
				CALMENO.BookData tmpBookData = BData.GetBook(tmpListPBook[i].eKey);
				bool isPreReadBook = (tmpBookData.ePreRead == CALMENO.BookKey.eNone ? true : GC.GetPlayerBook(tmpBookData.ePreRead).isAllRead);
				if(!tmpListPBook[i].isAllRead // 모두 완료 하지 않은 상태 && 선행 독서 완료 체크
					&& isPreReadBook
				)
				{
					tmpPBookValidate.Add(tmpListPBook[i]);
				}
			}

			if(tmpPBookValidate.Count > 0)
				GC.ReadBook(tmpPBookValidate[GetRandom(0, tmpPBookValidate.Count)].eKey, true);
			break;
		case CALMENO.RelicKey.eReduceReadCount: //아이디어 번뜩
			// Only books exactly one read short of their maximum are finished, so a book needing 2
			// more reads is left alone.
			List<CALMENO.PlayerBookData> tmpListPBook2 = new List<CALMENO.PlayerBookData>(GC.current.dictBook.Values);

			for(int i = 0; i < tmpListPBook2.Count; i++)
			{
				if(!tmpListPBook2[i].isAllRead
					&& (BData.GetMaxBookReadCnt(tmpListPBook2[i].eKey, tmpListPBook2[i].nReadClearCnt, true) - tmpListPBook2[i].nTotalReadCnt) == 1
				)
				{
					GC.ReadBook(tmpListPBook2[i].eKey, true);
				}
			}
			break;
		case CALMENO.RelicKey.eBreakenSoul: //조각난 영혼
			// The upper bound is value02 plus 1. Souls go through the defence page when it is open
			// so its display updates, and straight to uSoul otherwise.
			int nGetSoul = GC.GetRandom(GetRelicValue01ToInt(CALMENO.RelicKey.eBreakenSoul), GetRelicValue02ToInt(CALMENO.RelicKey.eBreakenSoul) + 1);

			if(pageDefence.obj != null)
				pageDefence.obj.AddSoul(nGetSoul);
			else
				uSoul += nGetSoul;
			break;
		case CALMENO.RelicKey.eRoomExp:
			// Day 0 counts as 0.5, so rooms gain 5 exp on day 0 and 30 on day 3. Empty areas and
			// shrines are skipped.
			int tmpRoomVal = (int)((GC.nRefDay == 0 ? 0.5f : GC.nRefDay) * 10);
			List<CALMENO.PlayerAreaData> tmpListPRoomExp = new List<CALMENO.PlayerAreaData>(current.dictAreaBlueprint.Values);

			for(int i = 0; i < tmpListPRoomExp.Count; i++)
			{
				if(tmpListPRoomExp[i].eRoomID == CALMENO.RoomKey.eNone || tmpListPRoomExp[i].eRoomID == 0)
					continue;
				if(BData.GetRoom(tmpListPRoomExp[i].eRoomID).eRoomType == CALMENO.RoomType.eShrine)
					continue;

				GC.AddExpPlayerRoom(tmpListPRoomExp[i], tmpRoomVal);
				GC.AutoLevelUpRoom(tmpListPRoomExp[i]);
			}
			break;
		case CALMENO.RelicKey.eMonsterExp:
			// The same day rule at a factor of 50: day 0 gives 25 exp and day 4 gives 200.
			int tmpMonVal = (int)((GC.nRefDay == 0 ? 0.5f : GC.nRefDay) * 50);
			List<CALMENO.PlayerMonsterData> tmpListPMonExp = new List<CALMENO.PlayerMonsterData>(current.dictMonster.Values);

			for(int i = 0; i < tmpListPMonExp.Count; i++)
			{
				GC.AddExpPlayerMonster(tmpListPMonExp[i], tmpMonVal);
				GC.AutoLevelUpMonster(tmpListPMonExp[i], true);
			}
			break;
		case CALMENO.RelicKey.eMWLvInc:
			// Adds the exp needed for the next value01 levels: at level 10 with value 2 that is
			// the need for level 11 plus level 12, and AutoLevelUpMonster then applies the levels.
			long nMonKey = 0;
			byte nMWGrade = BData.GetUnit(current.dataMW.sID).byGrade;
			
			for(int i = 1; i <= GetRelicValue01ToInt(CALMENO.RelicKey.eMWLvInc); i++)
				nMonKey += CalcNeedExpMonster((int)current.dataMW.nLevel + i, nMWGrade);
			
			current.dataMW.nNewExp += nMonKey;
			GC.AutoLevelUpMonster(current.dataMW, false);
			break;
		case CALMENO.RelicKey.eRemoveShrine:
			List<CALMENO.PlayerAreaData> tmpAreaShrine = new List<CALMENO.PlayerAreaData>(current.dictAreaBlueprint.Values);
			// Shrine area IDs are collected, then up to value01 of them are removed at random.
			// Each pick is taken out of the list so it cannot repeat, and the loop stops once the
			// list is empty.
			List<long> tmpListShrine = new List<long>();

			for(int i = 0; i < tmpAreaShrine.Count; i++)
			{
				if(BData.GetRoom(tmpAreaShrine[i].eRoomID).eRoomType == CALMENO.RoomType.eShrine)
				{
					tmpListShrine.Add(tmpAreaShrine[i].uID);
				}
			}

			if(tmpListShrine.Count > 0)
			{
				for(int i = 0; i < GetRelicValue01ToInt(CALMENO.RelicKey.eRemoveShrine); i++)
				{
					long tmpArea = tmpListShrine[GetRandom(0, tmpListShrine.Count)];
					GC.RemovePlayerArea(tmpArea);
					tmpListShrine.Remove(tmpArea);
					if(tmpListShrine.Count == 0)
						break;
				}
			}
			
			if(pageDefence.obj != null)
				pageDefence.obj.RefreshDungeon(false);
			break;
		case CALMENO.RelicKey.eGetManaCriystal:
			GC.nMaxMana += GetRelicValue01ToInt(CALMENO.RelicKey.eGetManaCriystal);
			break;
		case CALMENO.RelicKey.eUnknowRelic4:
			
			// The un-upgraded area list is queried again on each pass, and the loop ends early
			// when it comes back empty.
			List<CALMENO.PlayerAreaData> upgradeAreaList = new List<CALMENO.PlayerAreaData>();
			for(int i = 0; i < GetRelicValue01ToInt(CALMENO.RelicKey.eUnknowRelic4) ; i++ )
			{
				List<long> tmpAreaList = GetUnupgradePlayerAreas();
				if(tmpAreaList.Count == 0)
				{
					break;
				}	
				CALMENO.PlayerAreaData tmpPlayerAreaData = GetPlayerAreaData(tmpAreaList[GetRandom(0, tmpAreaList.Count)]);
				UpgradePlayerAreaRoom(tmpPlayerAreaData);
				upgradeAreaList.Add(tmpPlayerAreaData);
			}
			if(upgradeAreaList.Count > 0 && pageDefence.obj != null)
			{
				pageDefence.obj.RefreshDungeon(false);
				pageDefence.obj.ShowUpgradeRoom(upgradeAreaList);
			}
			break;
		case CALMENO.RelicKey.eDungeonExpand2: //상급 던전 설계서
		case CALMENO.RelicKey.eDungeonExpand3: //신급 던전 설계서
		case CALMENO.RelicKey.eDungeonExpand: //마수연급 던젼설계서
			PlayerDungeonExpand();
			break;
		case CALMENO.RelicKey.eDungeonExpandTop:
			PlayerDungeonExpandVertical(1); //운송장
			break;
		case CALMENO.RelicKey.eDungeonExpandBottom:
			PlayerDungeonExpandVertical(-1); //시추 허가서
			break;
		case CALMENO.RelicKey.eRemoveAllShrine: //노동계약서
			// Removes every shrine area. Areas with eNone are skipped before the room lookup.
			List<CALMENO.PlayerAreaData> removeAreaDylist = new List<CALMENO.PlayerAreaData>(current.dictAreaBlueprint.Values);

			for(int i = 0; i < removeAreaDylist.Count; i++)
			{
				if(removeAreaDylist[i].eRoomID == CALMENO.RoomKey.eNone)
					continue;
				if(BData.GetRoom(removeAreaDylist[i].eRoomID).eRoomType != CALMENO.RoomType.eShrine)
					continue;

				GC.RemovePlayerArea(removeAreaDylist[i].uID);
			}
			
			if(pageDefence.obj != null)
				pageDefence.obj.RefreshDungeon(false);
			break;
		case CALMENO.RelicKey.eLockAngerStatue:
			// The current reference day is stored at the moment the relic is gained.
			GC.SetInt(CALMENO.ValueKey.eGetLockAngerStatueDays, nRefDay);
			break;
		}

		// The biscuit also raises HP in the switch above, so the full heal here uses the new
		// maximum.
		if(eKey == CALMENO.RelicKey.eBiscuit)
		{
			HealMawangByRate(1f);
		}

		if(eKey == CALMENO.RelicKey.eDragonEgg)
		{
			GC.SetInt(CALMENO.ValueKey.eGetDragonEggDay, nRefDay);
		}

		// Runs after the effects so it sees the updated relic counts.
		RefreshAbsentRelic();

		if(pageDefence.obj == null)
			return;

		pageDefence.obj.bRefreshTopbar = true; //eMaxMana 때문
		pageDefence.obj.SetMessageBox(CALMENO.ItemType.eRelic, BData.GetRelic(eKey).strName, "get");
	}

	/// <summary>
	/// fHeal is a fraction of the calculated maximum HP: 1 heals fully and a negative value deals
	/// damage.
	/// </summary>
	public static void HealMawangByRate(float fHeal)
	{
		HealMawangByNumber(statMW.fCalcHP * fHeal);
	}

	/// <summary>
	/// Damage arrives as a negative fHeal. With the treasure map at value 0.2, 100 damage becomes
	/// 80. The result is clamped between 0 and the maximum HP.
	/// </summary>
	public static void HealMawangByNumber(float fHeal)
	{
		//보물 지도
		if(CheckRelic(CALMENO.RelicKey.eTreasureMap) && fHeal < 0)
			fHeal *= 1 - GetRelicValue01(CALMENO.RelicKey.eTreasureMap);

		current.fMWHP = Mathf.Clamp(current.fMWHP + fHeal, 0f, statMW.fCalcHP);

		//불사조의 깃털
		if(current.fMWHP <= 0 && CheckRelic(CALMENO.RelicKey.ePhoenixFeather))
		{
			// The phoenix feather revives at a fraction of maximum HP, for example 150 for a value
			// of 0.3 at 500 maximum HP, and one charge is used.
			current.fMWHP = statMW.fCalcHP * GetRelicValue01(CALMENO.RelicKey.ePhoenixFeather);
			InActiveRelic(CALMENO.RelicKey.ePhoenixFeather);
		}

		if(pageDefence.obj != null)
		{
			if(pageDefence.obj.MWUnit != null)
			{
				pageDefence.obj.MWUnit.GetStat();
				pageDefence.obj.MWUnit.RefreshStat();
				pageDefence.obj.MWUnit.fCurrentHP = current.fMWHP;
			}

			pageDefence.obj.RefreshTopMWHP();
		}

		//Mawang 0
		if(current.fMWHP <= 0)
		{
			// The game-over popup opens only if HP is still zero after the phoenix check.
			PopupGameOver tmpPopup = UIMgr.AddPage("PopupGameOver") as PopupGameOver;
			tmpPopup.Init(false);
		}
	}

	public static void OnRetire()
	{
		// Setting HP directly skips the clamp, the treasure map and the phoenix feather.
		current.fMWHP = 0;
		PopupGameOver tmpPopup = UIMgr.AddPage("PopupGameOver") as PopupGameOver;
		tmpPopup.Init(false);
	}
	
	public static void InActiveRelic(CALMENO.RelicKey eKey)
	{
		// The count can reach zero or below while the key stays; CheckRelic and GetRelicCount
		// treat that as not owned.
		if(current.dictRelic.ContainsKey(eKey))
			current.dictRelic[eKey]--;
	}
	
	public static bool CheckRelic(CALMENO.RelicKey eKey)
	{
		if(current.dictRelic.ContainsKey(eKey))
			return (current.dictRelic[eKey] > 0);
		else
			return false;
	}
	
	/// <summary>
	/// Negative counts left by InActiveRelic are reported as 0.
	/// </summary>
	public static int GetRelicCount(CALMENO.RelicKey eKey)
	{
		if(current.dictRelic.ContainsKey(eKey))
			return (current.dictRelic[eKey] <= 0 ? 0 : current.dictRelic[eKey]);
		else
			return 0;
	}
	
	/// <summary>
	/// Base value plus a per-level bonus: base 5 and 0.5 per level at level 10 gives 10. A relic
	/// not owned returns 0, whatever the table holds.
	/// </summary>
	public static float GetRelicValue01(CALMENO.RelicKey eKey)
	{
		if(current.dictRelic.ContainsKey(eKey))
			return BData.GetRelic(eKey).fValue01 + (BData.GetRelic(eKey).fV1Lv * current.dataMW.nLevel);
		else
			return 0;
	}
	
	/// <summary>
	/// Mathf.RoundToInt rounds exact halves to the even integer, so 2.5 gives 2 and 3.5 gives 4.
	/// </summary>
	public static int GetRelicValue01ToInt(CALMENO.RelicKey eKey)
	{
		if(current.dictRelic.ContainsKey(eKey))
			return Mathf.RoundToInt(BData.GetRelic(eKey).fValue01 + (BData.GetRelic(eKey).fV1Lv * current.dataMW.nLevel));
		else
			return 0;
	}
	
	/// <summary>
	/// Unlike value01, value02 has no level scaling.
	/// </summary>
	public static float GetRelicValue02(CALMENO.RelicKey eKey)
	{
		if(current.dictRelic.ContainsKey(eKey))
			return BData.GetRelic(eKey).fValue02;
		else
			return 0;
	}
	
	public static int GetRelicValue02ToInt(CALMENO.RelicKey eKey)
	{
		if(current.dictRelic.ContainsKey(eKey))
			return Mathf.RoundToInt(BData.GetRelic(eKey).fValue02);
		else
			return 0;
	}

	/// <summary>
	/// Returns the monsters whose uBattleArea equals uID, in list order; the result is empty when
	/// none match.
	/// </summary>
	public static List<CALMENO.PlayerMonsterData> GetBatchMonsterByArea(long uID)
	{
		List<CALMENO.PlayerMonsterData> tmpListMon = new List<CALMENO.PlayerMonsterData>();
		List<CALMENO.PlayerMonsterData> tmpListAllMon = GetPlayerMonsterList(true);

		for(int i = 0; i < tmpListAllMon.Count; i++)
		{
			if(tmpListAllMon[i].uBattleArea == uID)
			{
				tmpListMon.Add(tmpListAllMon[i]);
			}
		}

		return tmpListMon;
	}
}
