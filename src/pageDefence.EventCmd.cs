/*
 * Applies a list of event command strings to the game state held in GC and updates the defence
 * page's UI to match. CalcActionEvent reads each "Name,arg" string, parses the name into
 * CC.EventCmd, and runs the commands in order. They change gold, soul, HP and stats, add or remove
 * monsters, rooms, relics and prisoners, or open a selection screen. When a command hands control
 * to a screen, it sets bAfterCmdIsNotAction, and every later string is copied unparsed into
 * listAfterEventCmd instead of being run. Random picks use GC.GetRandom, except the amber and
 * promotion rolls, which use UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using CC = CALMENO;

public partial class pageDefence : UIMgr {

	/// <summary>
	/// Returns -1 when every command runs through. It returns 1 at once when an eRandom check
	/// fails, skipping all later commands. A promotion roll sets the result to 0 or 1, and that
	/// value is returned at the end unless a later eRandom fails. A null array returns -1 before
	/// anything else is touched, so listAfterEventCmd and the flag keep their old values in that
	/// case.
	/// </summary>
	public int CalcActionEvent(string[] _aryCmd) {
		int nRet = -1;
		if (_aryCmd == null) {
			return nRet;
		}

		// Both are reset on each call so that deferred commands and the deferral flag from an
		// earlier event never carry into this one.
		listAfterEventCmd.Clear();
		bAfterCmdIsNotAction = false;

		for (int idx = 0; idx < _aryCmd.Length; ++idx) {
			// Once a command has opened a screen, the remaining strings are stored raw, in their
			// original order, and are neither split nor parsed here.
			if (bAfterCmdIsNotAction) {
				listAfterEventCmd.Add(_aryCmd[idx]);
				continue;
			}
			// Element 0 is the command name and element 1, when present, is the only argument any
			// case reads. Commands that take no argument use element 0 only.
			string[] aryCmd = _aryCmd[idx].Split(',');
			// Enum.Parse matches the name case-sensitively and throws for a name that is not in
			// CC.EventCmd, which ends the whole call at that string.
			CC.EventCmd eCmd = (CC.EventCmd)System.Enum.Parse(typeof(CC.EventCmd), aryCmd[0]);
			Debug.Log(_aryCmd[idx]);

			switch (eCmd) {

				case CC.EventCmd.eMWLevelUp: {
						// The copy is taken before any experience is added, so ShowChangeMonster
						// can show the before and after values.
						CC.PlayerMonsterData backup = GC.current.dataMW.copy;
						int nCount = Int32.Parse(aryCmd[1]);
						for (int j = 0; j < nCount; ++j) {
							// nLevel does not change inside this loop, because levelling happens
							// after it. Each pass adds the experience needed for level nLevel + j.
							// For example, level 5 with a count of 2 adds the needs for levels 5
							// and 6.
							GC.AddExpPlayerMonster(GC.current.dataMW, GC.CalcNeedExpMonster(GC.current.dataMW.nLevel + j, GC.current.dataMW.byGrade));
						}
						// Turns all the experience gathered by the loop into levels in one step.
						GC.AutoLevelUpMonster(GC.current.dataMW, false);
						ShowChangeMonster(backup, GC.current.dataMW);
						break;
					}
				case CC.EventCmd.eDungeonExpand: {
						GC.PlayerDungeonExpand();
						break;
					}
				case CC.EventCmd.eLoseHP: {
						// A loss is a negative heal, so both directions share HealMawangByNumber.
						// The same holds for the rate pair below.
						GC.HealMawangByNumber(-Int32.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eLoseHPRate: {
						GC.HealMawangByRate(-float.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eHealHP: {
						GC.HealMawangByNumber(Int32.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eHealHPRate: {
						GC.HealMawangByRate(float.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eHealMaxHP: {
						// A rate of 1 is used for a full heal.
						GC.HealMawangByRate(1f);
						break;
					}
				case CC.EventCmd.eLoseGold: {
						// The argument is subtracted directly, with no floor applied in this
						// method.
						GC.nGold -= Int32.Parse(aryCmd[1]);
						break;
					}
				case CC.EventCmd.eGainGold: {
						GC.nGold += Int32.Parse(aryCmd[1]);
						break;
					}
				case CC.EventCmd.eGainRelic: {
						// The seed key is built from the eEventBuyRelic counter, so the relic
						// drawn depends on how many relics were bought through events.
						GC.SetRandomSeed(CC.RandomKey.eEventGetRandomRelic, GC.GetInt(CC.ValueKey.eEventBuyRelic));
						GC.AddRandomRelic();
						break;
					}
				case CC.EventCmd.eGainSpecificRelic: {
						GetRelic((CC.RelicKey)System.Enum.Parse(typeof(CC.RelicKey), aryCmd[1]));
						break;
					}
				case CC.EventCmd.eGainMonster: {
						List<short> listMonster = new List<short>();
						// The pool skips units that have a recipe and fallen heroes. The loop
						// reads listRandomMonster again and keeps rebuilding the pool until at
						// least one unit passes.
						while (listMonster.Count == 0) {
							List<CC.UnitData> listUnit = GC.listRandomMonster;
							for (int j = 0; j < listUnit.Count; ++j) {
								if (listUnit[j].listRecipe.Count > 0) {
									continue;
								}
								if (listUnit[j].eUnitType == CC.UnitType.eHeroFallen) {
									continue;
								}
								listMonster.Add(listUnit[j].sID);
							}
						}
						// One monster is picked evenly from the pool. The monster-set screen then
						// opens, and every later command is deferred.
						GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(listMonster[GC.GetRandom(0, listMonster.Count)]));
						SettingUI(CC.UIActionType.eMonsterSet, true);

						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eGainMonsters: {
						// The argument is used as a count of monsters, despite the variable's
						// name. Each one is created from sRandomMonster and shown together in one
						// acquire view.
						int nLevel = int.Parse(aryCmd[1]);
						List<CC.PlayerMonsterData> listMonster = new List<CC.PlayerMonsterData>();
						for (int j = 0; j < nLevel; ++j) {
							listMonster.Add(GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomMonster), false));
						}
						ShowAcquireMonster(listMonster);
						SettingUI(CC.UIActionType.eMonsterSet, true);

						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eGainSpecificMonster: {
						GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(Int16.Parse(aryCmd[1])));

						SettingUI(CC.UIActionType.eMonsterSet, true);
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eGainRareMonster: {
						int nCount = int.Parse(aryCmd[1]);
						List<CC.PlayerMonsterData> listMonster = new List<CC.PlayerMonsterData>();
						List<short> listRM = GC.listRandomRareMonster;
						// Picks are drawn with replacement from listRandomRareMonster, so the same
						// unit can appear more than once until nCount monsters exist.
						while (listMonster.Count < nCount) {
							listMonster.Add(GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(listRM[GC.GetRandom(0, listRM.Count)]), false));
						}
						ShowAcquireMonster(listMonster);
						SettingUI(CC.UIActionType.eMonsterSet, true);
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eGainRoom: {
						List<CC.RoomKey> listRoom = new List<CC.RoomKey>();
						// Rooms with bAlter or bPrison set, and rooms that have a recipe, are left
						// out. The filter reruns on a fresh listRandomRoom until something passes.
						while (listRoom.Count == 0) {
							List<CC.RoomKey> listRoomKey = GC.listRandomRoom;
							for (int j = 0; j < listRoomKey.Count; ++j) {
								CC.RoomData rdata = BData.GetRoom(listRoomKey[j]);
								if (rdata.bAlter) {
									continue;
								}
								if (rdata.bPrison) {
									continue;
								}
								if (rdata.listRecipe.Count > 0) {
									continue;
								}
								listRoom.Add(listRoomKey[j]);
							}
						}
						CC.PlayerAreaData pdata = GC.GetNewPlayerRoom(listRoom[GC.GetRandom(0, listRoom.Count)]);
						// The new room goes into listDungeonSetData rather than the blueprint, and
						// the player then places it on the dungeon-set screen.
						GC.listDungeonSetData.Add(pdata);
						SettingUI(CC.UIActionType.eDungeonSet, true);

						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eGainTrap: {
						int nCount = Int32.Parse(aryCmd[1]);
						for (int k = 0; k < nCount; ++k) {
							// The unlocked trap list is fetched again on each pass. Each trap is
							// drawn independently, so repeats are possible.
							List<CC.RoomData> listTrap = BData.GetUnlockRoomByType(CC.RoomType.eTrap);
							CC.PlayerAreaData pdata = GC.GetNewPlayerRoom(listTrap[GC.GetRandom(0, listTrap.Count)].eRoomKey);
							GC.listDungeonSetData.Add(pdata);
						}
						SettingUI(CC.UIActionType.eDungeonSet, true);
						bAfterCmdIsNotAction = true;
						break;
					}
				// Chooses up to nCount blueprint slots and puts a random unlocked trap in each,
				// overwriting whatever the slot held.
				case CC.EventCmd.eRandomGainTrap: {
						List<CC.PlayerAreaData> listBlueprint = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
						List<long> listEmptyKey = new List<long>();
						List<long> listTempKey = new List<long>();

						int nCount = Int32.Parse(aryCmd[1]);
						for (int j = 0; j < listBlueprint.Count; ++j) {
							if (listBlueprint[j].eRoomID.Equals(CC.RoomKey.eNone)) {
								listEmptyKey.Add(listBlueprint[j].uID);
							}
						}
						// Empty slots come first and are drawn at random without repeats. Each
						// chosen key is removed from listEmptyKey so it cannot be drawn twice.
						for (int j = 0; j < nCount; ++j) {
							if (listEmptyKey.Count == 0) {
								break;
							}
							long key = listEmptyKey[GC.GetRandom(0, listEmptyKey.Count)];
							listTempKey.Add(key);
							listEmptyKey.Remove(key);
						}
						// If there were too few empty slots, occupied slots are added in the
						// blueprint's enumeration order. Dark road and shrine rooms, and keys
						// already chosen, are skipped. For example, one empty slot and a count of
						// 3 gives that slot plus the first two eligible occupied ones.
						while (listTempKey.Count < nCount) {
							for (int j = 0; j < listBlueprint.Count; ++j) {
								if ((!listBlueprint[j].eRoomID.Equals(CC.RoomKey.eDarkRoad))
									&& (!BData.GetRoom(listBlueprint[j].eRoomID).eRoomType.Equals(CC.RoomType.eShrine))
									&& (!listTempKey.Contains(listBlueprint[j].uID)))
								{
									listTempKey.Add(listBlueprint[j].uID);
									// The break adds only one slot per scan, so the while
									// condition is checked again after each addition.
									break;
								}
							}
						}
						for (int k = 0; k < listTempKey.Count; ++k) {
							List<CC.RoomData> listTrap = BData.GetUnlockRoomByType(CC.RoomType.eTrap);
							long key = listTempKey[k];
							// CreateNewPlayerRoom is given the existing slot key, so the trap
							// takes that slot's place in the blueprint.
							GC.CreateNewPlayerRoom(key, GC.GetNewPlayerRoom(listTrap[GC.GetRandom(0, listTrap.Count)].eRoomKey));
						}
						RefreshDungeon(false);
						break;
					}
				case CC.EventCmd.eRandomGainMonster: {
						int nCount = int.Parse(aryCmd[1]);
						List<CC.PlayerMonsterData> listMonster = new List<CC.PlayerMonsterData>();
						for (int j = 0; j < nCount; ++j) {
							listMonster.Add(GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomMonster), false));
						}
						ShowAcquireMonster(listMonster);
						break;
					}
				case CC.EventCmd.eGainSpecificRoom: {
						CC.PlayerAreaData pdata = GC.GetNewPlayerRoom((CC.RoomKey)System.Enum.Parse(typeof(CC.RoomKey), aryCmd[1]));
						GC.listDungeonSetData.Add(pdata);
						SettingUI(CC.UIActionType.eDungeonSet, true);

						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eSealRoom: {
						int nCount = Int32.Parse(aryCmd[1]);
						for (int i = 0; i < nCount; ++i) {
							// The candidate list is rebuilt on every pass, so each pick sees the
							// blueprint as written back by the previous pass.
							List<CC.PlayerAreaData> listBlueprint = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
							List<long> listTarget = new List<long>();
							for (int j = 0; j < listBlueprint.Count; ++j) {
								// Candidates must be occupied, must not be the dark road, and must
								// have isUsable set.
								if ((listBlueprint[j].eRoomID != CC.RoomKey.eNone)
									&& (listBlueprint[j].eRoomID != CC.RoomKey.eDarkRoad)
									&& (listBlueprint[j].isUsable))
								{
									listTarget.Add(listBlueprint[j].uID);
								}
							}
							if (listTarget.Count == 0) {
								break;
							}
							CC.PlayerAreaData pdata = GC.GetPlayerAreaData(listTarget[GC.GetRandom(0, listTarget.Count)]);
							pdata.nDisuseTimes = 1;
							// The changed data is stored again under its own uID so that the
							// blueprint entry holds the sealed state.
							GC.current.dictAreaBlueprint[pdata.uID] = pdata;
						}
						break;
					}
				case CC.EventCmd.eChangeRoom: {
						// This is the manual form of the room change: the player picks on a card
						// list, and later commands wait in listAfterEventCmd.
						SettingUI(CC.UIActionType.eViewCardList, true);
						InitPlayerCardList(CC.CardCmd.eRoomChangeItem);
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eChangeRandRoom: {
						int nCount = Int32.Parse(aryCmd[1]);
						for (int i = 0; i < nCount; ++i) {
							List<CC.PlayerAreaData> listBlueprint = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
							List<long> listTarget = new List<long>();

							for (int j = 0; j < listBlueprint.Count; ++j) {
								if ((listBlueprint[j].eRoomID != CC.RoomKey.eNone)
									&& (listBlueprint[j].eRoomID != CC.RoomKey.eDarkRoad)) {
									listTarget.Add(listBlueprint[j].uID);
								}
							}

							if (listTarget.Count == 0) {
								break;
							}
							// Any occupied slot other than the dark road can be picked. Its
							// current key is then kept out of the replacement pool below, so the
							// room always changes type.
							CC.PlayerAreaData pdataOld = GC.GetPlayerAreaData(listTarget[GC.GetRandom(0, listTarget.Count)]);

							List<CC.RoomKey> listRoom = new List<CC.RoomKey>();
							while (listRoom.Count == 0) {
								List<CC.RoomKey> listRoomKey = GC.listRandomRoom;
								for (int j = 0; j < listRoomKey.Count; ++j) {
									CC.RoomData rdata = BData.GetRoom(listRoomKey[j]);
									if (rdata.bAlter) {
										continue;
									}
									if (rdata.bPrison) {
										continue;
									}
									if (rdata.listRecipe.Count > 0) {
										continue;
									}
									if (pdataOld.eRoomID == rdata.eRoomKey) {
										continue;
									}

									listRoom.Add(listRoomKey[j]);
								}
							}
							// Before the new room replaces the old one, it receives the old room's
							// accumulated experience from GetAccuRoomExp and is levelled up.
							// CreateNewPlayerRoom then puts it at the old uID.
							CC.PlayerAreaData pdata = GC.GetNewPlayerRoom(listRoom[GC.GetRandom(0, listRoom.Count)]);
							//경험치 가져갈 수 있도록
							pdata.nNewExp += GC.GetAccuRoomExp(pdataOld);
							GC.AutoLevelUpRoom(pdata);
							GC.CreateNewPlayerRoom(pdataOld.uID, pdata);
						}
						RefreshDungeon(false);
						// Runs after every replacement is done, with a 1.5 second argument to
						// ViewBatchRoomMonster.
						StartCoroutine(ViewBatchRoomMonster(true, 1.5f));
						break;
					}
				case CC.EventCmd.eDestroyRoom: {
						SettingUI(CC.UIActionType.eViewCardList, true);
						InitPlayerCardList(CC.CardCmd.eRoomDestroy);
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eDestroyRandRoom: {
						// Each pass removes one random occupied, non-dark-road slot. The loop
						// stops early when none is left.
						int nCount = Int32.Parse(aryCmd[1]);
						for (int i = 0; i < nCount; ++i) {
							List<CC.PlayerAreaData> listBlueprint = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
							List<long> listTarget = new List<long>();
							for (int j = 0; j < listBlueprint.Count; ++j) {
								if ((listBlueprint[j].eRoomID != CC.RoomKey.eNone)
									&& (listBlueprint[j].eRoomID != CC.RoomKey.eDarkRoad)) {
									listTarget.Add(listBlueprint[j].uID);
								}
							}
							if (listTarget.Count == 0) {
								break;
							}
							GC.RemovePlayerArea(listTarget[GC.GetRandom(0, listTarget.Count)]);
						}
						RefreshDungeon(false);
						break;
					}
				case CC.EventCmd.eUpgradeRoom: {
						CC.UIActionType eUIType = CC.UIActionType.eRoomUpgrade;
						string strDesc = BData.GetStrings("UI0100");
						SettingUI(eUIType, true, strDesc);
						// The upgrade screen opens with goRoomUpgradeBack hidden, and the later
						// commands are deferred.
						goRoomUpgradeBack.SetActive(false);

						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eUpgradeRandRoom: {
						int nCount = Int32.Parse(aryCmd[1]);
						for (int i = 0; i < nCount; ++i) {
							List<CC.PlayerAreaData> listBlueprint = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
							List<long> listTarget = new List<long>();
							for (int j = 0; j < listBlueprint.Count; ++j) {
								// Only slots with isUpgradable set are candidates. The list is
								// rebuilt each pass, so a room can be picked again while it stays
								// upgradable.
								if ((listBlueprint[j].eRoomID != CC.RoomKey.eNone)
									&& (listBlueprint[j].eRoomID != CC.RoomKey.eDarkRoad)
									&& (listBlueprint[j].isUpgradable)) {

									listTarget.Add(listBlueprint[j].uID);
								}
							}
							if (listTarget.Count == 0) {
								break;
							}
							CC.PlayerAreaData pdata = GC.GetPlayerAreaData(listTarget[GC.GetRandom(0, listTarget.Count)]);
							GC.UpgradePlayerAreaRoom(pdata);
						}
						break;
					}
				case CC.EventCmd.eChangeMonster: {
						SettingUI(CC.UIActionType.eViewCardList, true);
						InitPlayerCardList(CC.CardCmd.eMonChange);
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eChangeRandMonster: {
						// The unlocked monster list is read once and reused for every pass of the
						// loop.
						List<CC.UnitData> listUnit = BData.listUnlockMonster;
						int nCount = Int32.Parse(aryCmd[1]);
						for (int i = 0; i < nCount; ++i) {
							List<CC.PlayerMonsterData> listTarget = GC.GetPlayerMonsterList();
							if (listTarget.Count == 0) {
								break;
							}
							CC.PlayerMonsterData pdata = GC.GetPlayerMonster(listTarget[GC.GetRandom(0, listTarget.Count)].uID);
							//이전과 다른 몬스터가 출력되도록 한다.
							CC.UnitData target = listUnit[GC.GetRandom(0, listUnit.Count)];
							// Rerolls until the target differs from the current monster and is not
							// a fallen hero. With one or no alternatives the loop is skipped and
							// the first draw is used. For example, if the unlocked list holds only
							// the monster's own unit, it changes to the same unit.
							while ((listUnit.Count > 1) 
								&& ((pdata.sID == target.sID) || (target.eUnitType == CC.UnitType.eHeroFallen))) {
								target = listUnit[GC.GetRandom(0, listUnit.Count)];
							}

							GC.ChangePlayerMonster(pdata, target.sID);
						}
						RefreshBatchMonster();
						break;
					}
				case CC.EventCmd.eDestroyMonster: {
						SettingUI(CC.UIActionType.eViewCardList, true);
						InitPlayerCardList(CC.CardCmd.eMonDestroy);
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eDestroyRandMonster: {
						int nCount = Int32.Parse(aryCmd[1]);
						for (int i = 0; i < nCount; ++i) {
							List<CC.PlayerMonsterData> listTarget = GC.GetPlayerMonsterList();
							if (listTarget.Count == 0) {
								break;
							}
							GC.RemovePlayerMonster(listTarget[GC.GetRandom(0, listTarget.Count)].uID);
						}
						RefreshBatchMonster();
						break;
					}
				case CC.EventCmd.eUpgradeMonster: {
						SettingUI(CC.UIActionType.eViewCardList, true);
						InitPlayerCardList(CC.CardCmd.eMonUpgrade);
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eUpgradeRandMonster: {
						int nCount = Int32.Parse(aryCmd[1]);
						for (int i = 0; i < nCount; ++i) {
							List<CC.PlayerMonsterData> listTarget = GC.GetPlayerMonsterList();
							// Only monsters with isUpgradable set are candidates. The filter
							// reruns each pass so the previous upgrade is taken into account.
							List<CC.PlayerMonsterData> listTargetEx = new List<CC.PlayerMonsterData>();
							for (int j = 0; j < listTarget.Count; ++j) {
								if (listTarget[j].isUpgradable == false) {
									continue;
								}
								listTargetEx.Add(listTarget[j]);
							}
							if (listTargetEx.Count == 0) {
								break;
							}
							CC.PlayerMonsterData pdata = listTargetEx[GC.GetRandom(0, listTargetEx.Count)];
							GC.UpgradePlayerMonster(pdata);
							ShowUpgradeMonster(pdata);
						}
						break;
					}
				case CC.EventCmd.eUpgradeTrapAll: {
						List<CC.PlayerAreaData> li = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
						for (int i = 0; i < li.Count; ++i) {
							// Every blueprint room of trap type is upgraded. Unlike the random
							// variants, isUpgradable is not checked here.
							if (BData.GetRoom(li[i].eRoomID).eRoomType == CC.RoomType.eTrap) {
								GC.UpgradePlayerAreaRoom(li[i]);
							}
						}
						break;
					}
				case CC.EventCmd.eUpgradeMonsterAll: {
						List<CC.PlayerMonsterData> li = GC.GetPlayerMonsterList();
						for (int j = 0; j < li.Count; ++j) {
							// Each monster is looked up again by uID before it is checked and
							// upgraded, rather than using the list entry.
							if (GC.GetPlayerMonster(li[j].uID).isUpgradable == false) {
								continue;
							}
							GC.UpgradePlayerMonster(GC.GetPlayerMonster(li[j].uID));
						}
						// The eSuccMonsterUpgrade flag is set only when listSuccMonster holds
						// entries after the upgrades.
						if (GC.listSuccMonster.Count > 0) {
							GC.SetBool(CC.ValueKey.eSuccMonsterUpgrade, true);
						}
						break;
					}
				case CC.EventCmd.eLoseMaxHP: {
						GC.AddMWStat(CC.BuffKey.eHP, -Int32.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eGainMaxHP: {
						// Keeps the current HP fraction across the max HP change. For example, 50
						// of 100 gives 0.5, and a new maximum of 120 leaves HP at 60. Zero current
						// HP or zero maximum gives 0, so HP stays 0.
						float per = (GC.current.fMWHP > 0 && GC.statMW.fCalcHP > 0) ? GC.current.fMWHP / GC.statMW.fCalcHP : 0;
						GC.AddMWStat(CC.BuffKey.eHP, Int32.Parse(aryCmd[1]));

						GC.RefreshGlobalBonus();
						if (MWUnit != null) {
							MWUnit.GetStat();
							MWUnit.RefreshStat();
						}

						// Read after the refresh calls so that fCalcHP reflects the added stat.
						GC.current.fMWHP = GC.statMW.fCalcHP * per;
						bRefreshTopbar = true;
						break;
					}
				case CC.EventCmd.eGainAtk: {
						GC.AddMWStat(CC.BuffKey.eAttack, Int32.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eGainDef: {
						GC.AddMWStat(CC.BuffKey.eDefence, Int32.Parse(aryCmd[1]));
						break;
					}


				case CC.EventCmd.eRandom: {
						// Passes with probability equal to the argument. With 0.3, a roll of 0.2
						// continues and a roll of 0.7 returns 1 at once. The remaining commands
						// are then neither run nor deferred.
						if (GC.GetRandom(0f, 1f) >= float.Parse(aryCmd[1])) {
							return 1;
						}
						break;
					}
				case CC.EventCmd.eShrine: {
						CC.RoomKey rshrine = (CC.RoomKey)System.Enum.Parse(typeof(CC.RoomKey), aryCmd[1]);

						List<CC.PlayerAreaData> listBlueprint = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
						List<long> listEmptyKey = new List<long>();

						for (int j = 0; j < listBlueprint.Count; ++j) {
							if (listBlueprint[j].eRoomID.Equals(CC.RoomKey.eNone)) {
								listEmptyKey.Add(listBlueprint[j].uID);
							}
						}
						// Empty slots are preferred. Only when none exist are occupied slots used,
						// and dark road and shrine rooms are still never replaced.
						if (listEmptyKey.Count == 0) {
							for (int j = 0; j < listBlueprint.Count; ++j) {
								if (!listBlueprint[j].eRoomID.Equals(CC.RoomKey.eDarkRoad)
									&& !BData.GetRoom(listBlueprint[j].eRoomID).eRoomType.Equals(CC.RoomType.eShrine)) {
									listEmptyKey.Add(listBlueprint[j].uID);
								}
							}
						}
						CC.PlayerAreaData pdata = GC.CreateNewPlayerRoom(listEmptyKey[GC.GetRandom(0, listEmptyKey.Count)], GC.GetNewPlayerRoom(rshrine));
						RefreshDungeon(false);
						ShowAcquireRoom(pdata);
						break;
					}
				case CC.EventCmd.eRandomShrine: {
						List<CC.RoomData> listTrap = BData.GetUnlockRoomByType(CC.RoomType.eShrine);
						CC.RoomData rshrine = listTrap[GC.GetRandom(0, listTrap.Count)];

						List<CC.PlayerAreaData> listBlueprint = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
						List<long> listEmptyKey = new List<long>();

						for (int j = 0; j < listBlueprint.Count; ++j) {
							if (listBlueprint[j].eRoomID.Equals(CC.RoomKey.eNone)) {
								listEmptyKey.Add(listBlueprint[j].uID);
							}
						}
						if (listEmptyKey.Count == 0) {
							for (int j = 0; j < listBlueprint.Count; ++j) {
								if (!listBlueprint[j].eRoomID.Equals(CC.RoomKey.eDarkRoad)
									&& !BData.GetRoom(listBlueprint[j].eRoomID).eRoomType.Equals(CC.RoomType.eShrine)) {
									listEmptyKey.Add(listBlueprint[j].uID);
								}
							}
						}
						// The shrine type is drawn again here from the unlocked shrine list. That
						// draw decides which shrine is placed.
						CC.PlayerAreaData pdata = GC.CreateNewPlayerRoom(listEmptyKey[GC.GetRandom(0, listEmptyKey.Count)], GC.GetNewPlayerRoom(listTrap[GC.GetRandom(0, listTrap.Count)].eRoomKey));
						RefreshDungeon(false);
						ShowAcquireRoom(pdata);

						break;
					}
				case CC.EventCmd.eGainAmber: {
						//얻을 호박 후보 리스트 작성
						float probability = UnityEngine.Random.Range(0f, 1f);
						List<CC.RelicKey> listTarget = new List<CC.RelicKey>();
						// Builds a weighted list: 3 perfect, 5 flawed and 2 cursed entries,
						// leaving out any banned relic. With perfect banned, the odds become
						// flawed 5/7 and cursed 2/7. If all three are banned, nothing is granted.
						if (GC.current.listBanRelic.Contains(CC.RelicKey.ePerfectAmber) == false) {
							for (int i = 0; i < 3; ++i) {
								listTarget.Add(CC.RelicKey.ePerfectAmber);
							}
						}
						if (GC.current.listBanRelic.Contains(CC.RelicKey.eFlawedAmber) == false) {
							for (int i = 0; i < 5; ++i) {
								listTarget.Add(CC.RelicKey.eFlawedAmber);
							}
						}
						if (GC.current.listBanRelic.Contains(CC.RelicKey.eCursedAmber) == false) {
							for (int i = 0; i < 2; ++i) {
								listTarget.Add(CC.RelicKey.eCursedAmber);
							}
						}
						if (listTarget.Count > 0) {
							GetRelic(listTarget[UnityEngine.Random.Range(0, listTarget.Count)]);
						}
						break;
					}



				case CC.EventCmd.ePromoteMonster: {
						SettingUI(CC.UIActionType.eViewCardList, true);

						// 90 of 100 outcomes (0 to 89) give 0 and open the promote list. The other
						// 10 give 1 and open the destroy list. Either way the value becomes the
						// return value unless a later eRandom fails.
						nRet = (UnityEngine.Random.Range(0, 100) < 90) ? 0 : 1;
						if(nRet == 0) {
							InitPlayerCardList(CC.CardCmd.eMonPromote);
						} else {
							InitPlayerCardList(CC.CardCmd.eMonDestroy);
						}
						
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eEquipAllMonster: {
						List<CC.PlayerMonsterData> listTarget = GC.GetPlayerMonsterList();

						for (int j = 0; j < listTarget.Count; ++j) {
							// Only monsters with no entries in listNewEquipment receive a new
							// piece. Monsters that already have any are skipped.
							if (listTarget[j].listNewEquipment.Count > 0) {
								continue;
							}
							GC.AddMonsterEquipment(listTarget[j], GC.CreateNewPlayerEquipment());
						}
						break;
					}
				case CC.EventCmd.eGainEquip: {
						// Queues a selector string in GC.listCardSelector instead of granting
						// equipment at once.
						GC.listCardSelector.Add("eEquipment,3");
						break;
					}
				case CC.EventCmd.eGainRareEquip: {
						GC.listCardSelector.Add("eRareEquipment,3");
						break;
					}
				case CC.EventCmd.eMonsterLevel: {
						int nLevel = Int32.Parse(aryCmd[1]);
						List<CC.PlayerMonsterData> listMonster = GC.GetPlayerMonsterList();
						long nExp = 0;
						// nExp is reset per monster, and the sum is based on each monster's own
						// level and grade. Level 3 with an argument of 2 adds the needs for levels
						// 3 and 4.
						for (int j = 0; j < listMonster.Count; ++j) {
							nExp = 0;
							for (int k = 0; k < nLevel; ++k) {
								nExp += GC.CalcNeedExpMonster(listMonster[j].nLevel + k, listMonster[j].byGrade);
							}
							listMonster[j].nNewExp += nExp;
							GC.AutoLevelUpMonster(listMonster[j], true);
						}
						break;
					}
				case CC.EventCmd.eMonsterHP: {
						// Same HP-fraction pattern as eGainMaxHP, because the eMonsterHP bonus is
						// applied through RefreshGlobalBonus.
						float per = (GC.current.fMWHP > 0 && GC.statMW.fCalcHP > 0) ? GC.current.fMWHP / GC.statMW.fCalcHP : 0;
						GC.AddFloat(CC.ValueKey.eMonsterHP, float.Parse(aryCmd[1]));

						GC.RefreshGlobalBonus();
						if (MWUnit != null) {
							MWUnit.GetStat();
							MWUnit.RefreshStat();
						}

						GC.current.fMWHP = GC.statMW.fCalcHP * per;
						bRefreshTopbar = true;
						break;
					}
				case CC.EventCmd.eMonsterHPRate: {
						// The same fraction is kept for the rate form of the bonus.
						float per = (GC.current.fMWHP > 0 && GC.statMW.fCalcHP > 0) ? GC.current.fMWHP / GC.statMW.fCalcHP : 0;
						GC.AddFloat(CC.ValueKey.eMonsterHPRate, float.Parse(aryCmd[1]));

						GC.RefreshGlobalBonus();
						if (MWUnit != null) {
							MWUnit.GetStat();
							MWUnit.RefreshStat();
						}

						GC.current.fMWHP = GC.statMW.fCalcHP * per;
						bRefreshTopbar = true;
						break;
					}
				case CC.EventCmd.eMonsterATK: {
						GC.AddFloat(CC.ValueKey.eMonsterATK, float.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eMonsterATKRate: {
						GC.AddFloat(CC.ValueKey.eMonsterATKRate, float.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eMonsterDEF: {
						GC.AddFloat(CC.ValueKey.eMonsterDEF, float.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eMonsterDEFRate: {
						GC.AddFloat(CC.ValueKey.eMonsterDEFRate, float.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eTrapDamage: {
						GC.AddFloat(CC.ValueKey.eTrapDamage, float.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eTrapDamageRate: {
						GC.AddFloat(CC.ValueKey.eTrapDamageRate, float.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eAllTrapAdditiveEffectRate: {
						GC.AddFloat(CC.ValueKey.eTrapBuffRate, float.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eDestroyRelic: {
						int nCount = Int32.Parse(aryCmd[1]);
						for (int i = 0; i < nCount; ++i) {
							List<CC.RelicKey> listTarget = new List<CC.RelicKey>(GC.current.dictRelic.Keys);

							// eDragonHunterMark is left out of the candidates, so it is never
							// removed by this command.
							if (listTarget.Contains(CC.RelicKey.eDragonHunterMark)) {
								listTarget.Remove(CC.RelicKey.eDragonHunterMark);
							}
							if (listTarget.Count == 0) {
								break;
							}
							GC.RemoveRelic(listTarget[GC.GetRandom(0, listTarget.Count)]);
						}
						break;
					}
				case CC.EventCmd.eSlimeTicket: {
						// Slime amounts add nRefDay to the argument. With an argument of 10 and a
						// day of 3, the ticket costs 13, the low payout is 26 and the high payout
						// is 65.
						GC.nGold -= Int32.Parse(aryCmd[1]) + (int)GC.nRefDay;
						break;
					}
				case CC.EventCmd.eSlimeLow: {
						GC.nGold += (Int32.Parse(aryCmd[1]) + (int)GC.nRefDay) * 2;
						break;
					}
				case CC.EventCmd.eSlimeHigh: {
						GC.nGold += (Int32.Parse(aryCmd[1]) + (int)GC.nRefDay) * 5;
						break;
					}
				case CC.EventCmd.eLoseSoul: {
						GC.uSoul -= Int32.Parse(aryCmd[1]);
						break;
					}
				case CC.EventCmd.eLoseSoulRate: {
						// Sets soul from uRefSoul rather than the current uSoul. With 1000 and a
						// rate of 0.25 the result is 750.
						GC.uSoul = (long)((long)GC.uRefSoul * (1f - float.Parse(aryCmd[1])));
						break;
					}
				case CC.EventCmd.eGainSoul: {
						AddSoul(Int32.Parse(aryCmd[1]));
						break;
					}
				case CC.EventCmd.eGainSoulRate: {
						// The product is truncated to an int before it is passed to AddSoul.
						AddSoul((int)(GC.nDungeonMaxSoul * float.Parse(aryCmd[1])));
						break;
					}
				case CC.EventCmd.eChooseFacility: {
						OnFreeSelectItem(CC.DicKinds.eRoom);
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eChooseMonster: {
						OnFreeSelectItem(CC.DicKinds.eMonster);
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eGainSpecificEquip: {
						GC.dataTempEquipment = GC.GetNewPlayerEquipmentData(Int16.Parse(aryCmd[1]));
						SettingUI(CC.UIActionType.eCompareAndList, true);
						InitCompareList(CC.CardCmd.eEquipmentDetail, GC.dataTempEquipment, CC.CardCmd.eMonEquipmentSet);
						SetTopDesc(true, BData.GetStrings("UI0157"));
						UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
						break;
					}
				case CC.EventCmd.eBuyRelic: {
						// The price grows with each event relic purchase. With a price of 100 and
						// a counter of 2, the cost is 300 and the counter becomes 3.
						GC.nGold -= int.Parse(aryCmd[1]) * (GC.GetInt(CC.ValueKey.eEventBuyRelic) + 1);
						GC.AddInt(CC.ValueKey.eEventBuyRelic, 1);
						break;
					}
				case CC.EventCmd.ePromoteRoom: {
						SettingUI(CC.UIActionType.eViewCardList, true);

						nRet = (UnityEngine.Random.Range(0, 100) < 90) ? 0 : 1;
						if (nRet == 0) {
							InitPlayerCardList(CC.CardCmd.eRoomPromote);
						} else {
							InitPlayerCardList(CC.CardCmd.eRoomDestroyPromoteFail);
						}
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eRemoveSpecialRelic: {
						CC.RelicKey release = (CC.RelicKey)System.Enum.Parse(typeof(CC.RelicKey), aryCmd[1]);
						if (GC.CheckRelic(release)) {
							GC.RemoveRelic(release);
						}
						bRefreshTopbar = true;
						break;
					}
				case CC.EventCmd.eBuyPrisoner5: {
						List<CC.UnitData> listhero = BData.GetHeroByGrade(CC.TaskKey.eGeneralBattle);

						// The prisoner count is checked against nDungeonPrisoner before each one
						// is made. The price is for five, and only the ones that fit are charged.
						int nTmpCount = GC.GetPlayerPrisonerList(false).Count;
						List<CC.PlayerPrisonerData> listTmpPrisoner = new List<CC.PlayerPrisonerData>();
						for (int j = 0; j < 5; ++j) {
							if (nTmpCount >= GC.nDungeonPrisoner) {
								break;
							}
							listTmpPrisoner.Add(GC.CreateNewPlayerPrisoner(listhero[GC.GetRandom(0, listhero.Count)].sID));
							++nTmpCount;
						}

						// The multiplication happens before the integer division. With a counter
						// of 0, a price of 100 and 3 prisoners that fit, the cost is 1*100*3/5 =
						// 60. The counter still goes up when no prisoner fits.
						GC.nGold -= (GC.GetInt(CC.ValueKey.eBuyPrisonerByEvent) + 1) * int.Parse(aryCmd[1]) * listTmpPrisoner.Count / 5;
						GC.AddInt(CC.ValueKey.eBuyPrisonerByEvent, 1);

						if (listTmpPrisoner.Count > 0) {
							ShowAcquirePrisoner(listTmpPrisoner);
						}
						break;
					}
				case CC.EventCmd.eBuyPrisoner10: {
						int nTmpCount = GC.GetPlayerPrisonerList(false).Count;
						List<CC.UnitData> listhero = BData.GetHeroByGrade(CC.TaskKey.eGeneralBattle);
						List<CC.PlayerPrisonerData> listTmpPrisoner = new List<CC.PlayerPrisonerData>();
						for (int j = 0; j < 10; ++j) {
							if (nTmpCount >= GC.nDungeonPrisoner) {
								break;
							}
							listTmpPrisoner.Add(GC.CreateNewPlayerPrisoner(listhero[GC.GetRandom(0, listhero.Count)].sID));
							++nTmpCount;
						}

						// Same rule as the five-prisoner deal, over ten. For example, a counter of
						// 1, a price of 100 and 4 that fit give 2*100*4/10 = 80.
						GC.nGold -= (GC.GetInt(CC.ValueKey.eBuyPrisonerByEvent) + 1) * int.Parse(aryCmd[1]) * listTmpPrisoner.Count / 10;
						GC.AddInt(CC.ValueKey.eBuyPrisonerByEvent, 1);
						if (listTmpPrisoner.Count > 0) {
							ShowAcquirePrisoner(listTmpPrisoner);
						}
						break;
					}
				case CC.EventCmd.eGainMonsterRecipe: {
						CC.UnitData data = BData.GetUnit(short.Parse(aryCmd[1]));
						// The unlock is added only if the unit is not already in
						// listUnlockModiMonster.
						if (!BData.listUnlockModiMonster.Contains(data)) {
							GC.AddUserUnlockUnitForEvent(data.sID);
						}
						break;
					}
				case CC.EventCmd.eGainRoomRecipe: {
						CC.RoomData data = BData.GetRoom((CC.RoomKey)System.Enum.Parse(typeof(CC.RoomKey), aryCmd[1]));
						// Same check for rooms, against listUnlockModiRoom.
						if (!BData.listUnlockModiRoom.Contains(data)) {
							GC.AddUserUnlockRoomForEvent(data.eRoomKey);
						}
						break;
					}
				case CC.EventCmd.eGainSpecificBook: {
						GC.AddBook((CC.BookKey)System.Enum.Parse(typeof(CC.BookKey), aryCmd[1]));
						break;
					}
				case CC.EventCmd.eRemoveSpecificMonster: {
						List<CC.PlayerMonsterData> listTarget = GC.GetPlayerMonsterList();
						short sid = short.Parse(aryCmd[1]);
						List<CC.PlayerMonsterData> listMatch = new List<CC.PlayerMonsterData>();
						// Collects every monster with the given sID, and one of them is removed at
						// random. When none match, only the refresh runs.
						for (int j = 0; j < listTarget.Count; ++j) {
							if (listTarget[j].sID == sid) {
								listMatch.Add(listTarget[j]);
							}
						}
						if (listMatch.Count > 0) {
							GC.RemovePlayerMonster(listMatch[GC.GetRandom(0, listMatch.Count)].uID);
						}

						RefreshBatchMonster();
						break;
					}
				case CC.EventCmd.eGainMWEquipment: {
						GC.AddMonsterEquipment(GC.current.dataMW, GC.GetNewPlayerEquipmentData(short.Parse(aryCmd[1])));
						break;
					}
				case CC.EventCmd.eAllRoomLevelDown: {
						List<CC.PlayerAreaData> listBlueprint = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
						for (int j = 0; j < listBlueprint.Count; ++j) {
							CC.PlayerAreaData pdata = listBlueprint[j];
							// Keeps the fraction of progress toward the next level. Level 3 at 40%
							// lowered by 2 becomes level 1, with nNewExp set to 40% of the level-1
							// need. The level never goes below 0.
							float per = pdata.fNewExpRate;
							pdata.nLevel -= Int32.Parse(aryCmd[1]);
							pdata.nLevel = Mathf.Max(pdata.nLevel, 0);
							pdata.nNewExp = (long)(GC.CalcNeedExpRoom(pdata.eRoomID, pdata.nLevel) * per);
						}
						break;
					}
				case CC.EventCmd.eRemovePrisoner: {
						// The argument is parsed again on every pass. A new list is fetched each
						// time, so each removal sees the prisoners left after the last one.
						for (int i = 0; i < Int32.Parse(aryCmd[1]); ++i) {
							List<CC.PlayerPrisonerData> listTarget = GC.GetPlayerPrisonerList();
							if (listTarget.Count == 0) {
								break;
							}
							GC.RemovePlayerPrisoner(listTarget[GC.GetRandom(0, listTarget.Count)].uID);
						}
						break;
					}
				case CC.EventCmd.eRemoveSpecificPrisoner: {
						List<CC.PlayerPrisonerData> listTarget = GC.GetPlayerPrisonerList();
						short sid = short.Parse(aryCmd[1]);
						List<CC.PlayerPrisonerData> listMatch = new List<CC.PlayerPrisonerData>();
						for (int j = 0; j < listTarget.Count; ++j) {
							if (listTarget[j].sID == sid) {
								listMatch.Add(listTarget[j]);
							}
						}
						if (listMatch.Count > 0) {
							GC.RemovePlayerPrisoner(listMatch[GC.GetRandom(0, listMatch.Count)].uID);
						}
						break;
					}
				case CC.EventCmd.eBuyDream: {
						// Paid in soul, with the same rising-counter price as the gold purchases.
						GC.uSoul -= (GC.GetInt(CC.ValueKey.eBuyDreamByEvent) + 1) * int.Parse(aryCmd[1]);
						GC.AddInt(CC.ValueKey.eBuyDreamByEvent, 1);
						break;
					}
				case CC.EventCmd.eGainGoldBuyDream: {
						GC.nGold += (int)GC.nRefDay + int.Parse(aryCmd[1]);
						break;
					}
				case CC.EventCmd.eSelectPrisonerToFallenHero: {
						SettingUI(CC.UIActionType.eViewCardList, true);
						InitPlayerCardList(CC.CardCmd.ePrisonerNowFallen);
						bAfterCmdIsNotAction = true;
						break;
					}
				case CC.EventCmd.eRemoveAllPrisoner: {
						List<CC.PlayerPrisonerData> listTarget = GC.GetPlayerPrisonerList();
						// Iterates over the list returned before any removal and removes each
						// entry by uID.
						for (int j = 0; j < listTarget.Count; ++j) {
							GC.RemovePlayerPrisoner(listTarget[j].uID);
						}
						break;
					}
				case CC.EventCmd.eRemoveSpecificRoom: {
						List<CC.PlayerAreaData> listBlueprint = new List<CC.PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
						CC.RoomKey rkey = (CC.RoomKey)System.Enum.Parse(typeof(CC.RoomKey), aryCmd[1]);
						List<CC.PlayerAreaData> listTarget = new List<CC.PlayerAreaData>();
						for (int j = 0; j < listBlueprint.Count; ++j) {
							if (listBlueprint[j].eRoomID == rkey) {
								listTarget.Add(listBlueprint[j]);
							}
						}
						// Only one random slot holding the given room key is removed, even if
						// several match. The dungeon view is refreshed either way.
						if (listTarget.Count > 0) {
							GC.RemovePlayerArea(listTarget[GC.GetRandom(0, listTarget.Count)].uID);
						}
						RefreshDungeon(false);
						break;
					}
			}
		}
		// -1 unless a promotion case changed nRet.
		return nRet;
	}
}
