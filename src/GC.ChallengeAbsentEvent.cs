/*
 * Handles challenge battles and the per-run exclusion ("absent") lists as part of the static GC
 * class, reading and writing the shared player record `current`. The challenge methods turn a
 * challenge's per-difficulty reward entry into display text, count clears, grant rewards and
 * report clear state. The refresh methods rebuild six static exclusion lists from the player's ban
 * lists, the current run, the challenge being played and data-table flags. Event availability is
 * decided by CheckEventTerms, which parses each term's string value through GetEventTermsValue.
 * CreateNewBattleArea copies a placed area into a battle-time record.
 */
using System;
using System.Collections.Generic;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GC : MonoBehaviour
{
    /// <summary>
    /// Builds the reward line for one difficulty of a challenge; nDiff indexes listRewardType and
    /// listReward, and also listRewardCnt for rebirth-store rewards, so it must be valid for those
    /// lists.
    /// </summary>
    public static string GetChallengeBattleRewardDesc(ChallengeBattleData data, int nDiff, bool bComplete = true,
        bool bAlreadyReward = false)
    {
        // Starts empty so an unhandled reward type still yields an empty description that can be
        // wrapped below.
        var strDesc = string.Empty;

        // The reward string is parsed according to its type: enum names for relics and
        // rebirth-store items, numeric ids for equipment and units; a value that does not parse
        // throws from Enum.Parse or short.Parse.
        switch (data.listRewardType[nDiff])
        {
            case ItemType.eMaseog:
                // Example: with listReward[nDiff] = "50", the result is the UI0201 string followed
                // by "x50".
                strDesc = strDesc + BData.GetStrings("UI0201") + "x" + data.listReward[nDiff];
                break;
            case ItemType.eRelic:
                strDesc = strDesc + BData.GetStrings("UI0010") + " <" + BData.GetRelic((RelicKey)Enum.Parse(typeof(RelicKey), data.listReward[nDiff])).strName + ">";
                break;
            case ItemType.eEquipment:
                strDesc = strDesc + BData.GetStrings("UI0156") + " <" + BData.GetEquipment(short.Parse(data.listReward[nDiff])).strName + ">";
                break;
            case ItemType.eMW:
                strDesc = strDesc + BData.GetStrings("UI0014") + " <" + BData.GetUnit(short.Parse(data.listReward[nDiff])).strName + ">";
                break;
            case ItemType.eRebirthStoreItem:
                // Store rewards show their count from listRewardCnt, not the reward string itself.
                strDesc = strDesc + BData.GetRebirthStore((ValueKey)Enum.Parse(typeof(ValueKey), data.listReward[nDiff])).strName + "x" + data.listRewardCnt[nDiff];
                break;
            case ItemType.eMWWake:
                strDesc = strDesc + BData.GetStrings("UI0314") + " " + BData.GetStrings("UI0014") + " <" + BData.GetUnit(short.Parse(data.listReward[nDiff])).strName +
                          ">";
                break;
            case ItemType.eMWBeyond:
                strDesc = strDesc + BData.GetStrings("ui_beyond") + " " + BData.GetStrings("UI0014") + " <" + BData.GetUnit(short.Parse(data.listReward[nDiff])).strName +
                          ">";
                break;
            default:
                strDesc += string.Empty;
                break;
        }

        // A cleared difficulty is marked whatever the reward type; with bComplete false this check
        // is skipped and only the ownership checks below can mark the line.
        if (bComplete && CheckChallengeBattleClear(data.eKey, nDiff))
        {
            strDesc = "<color='#828282FF'>" + strDesc + " (" + BData.GetStrings("UI0369") + ")</color> ";
        }
        else if(!bAlreadyReward && data.listRewardType[nDiff] == ItemType.eMW && BData.listUnlockMawang.Contains(BData.GetUnit(short.Parse(data.listReward[nDiff]))))
        {
            strDesc = "<color='#828282FF'>" + strDesc + " (" + BData.GetStrings("UI0369") + ")</color> ";
        }
        else if (!bAlreadyReward && data.listRewardType[nDiff] == ItemType.eMWWake && current.listUnlockUnitSkin.Contains(BData.GetUnitWakeSkin(short.Parse(data.listReward[nDiff]))))
        {
            strDesc = "<color='#828282FF'>" + strDesc + " (" + BData.GetStrings("UI0369") + ")</color> ";
        }
        else if (!bAlreadyReward && data.listRewardType[nDiff] == ItemType.eMWBeyond && current.listUnlockUnitSkin.Contains(BData.GetUnitBeyondSkin(short.Parse(data.listReward[nDiff]))))
        {
            strDesc = "<color='#828282FF'>" + strDesc + " (" + BData.GetStrings("UI0369") + ")</color> ";
        }

        return strDesc;
    }

    /// <summary>
    /// Records a win of the current challenge at the current difficulty, grants that difficulty's
    /// reward unless bPreClear is set, and saves; returns true only when a reward was granted.
    /// </summary>
    public static bool ChallengeBattleClear(bool bPreClear)
    {
        bool bRewardClear = false;

        // Outside challenge mode nothing is counted, granted or saved.
        if (current.eBattleMode != BattleMode.eChallenge)
            return bRewardClear;

        PlayerChallengeBattle data = null;

        // Makes sure the challenge has a record before the counters below are incremented through
        // the dictionary.
        if (current.dictChallenge.ContainsKey(current.eChallengeBatteKey))
        {
            data = current.dictChallenge[current.eChallengeBatteKey];
        }
        else
        {
            // A new record is added so that later clear queries find this challenge.
            data = new PlayerChallengeBattle();

            data.eKey = current.eChallengeBatteKey;
            current.dictChallenge.Add(data.eKey, data);
        }

        // 클리어 카운트 올려주기
        if (current.nChallengeBattleDiff == 0)
        {
            // Difficulties 0 to 3 map to the four counters; any other value increments nothing.
            current.dictChallenge[current.eChallengeBatteKey].nEasyClear++;

        }
        else if (current.nChallengeBattleDiff == 1)
        {
            current.dictChallenge[current.eChallengeBatteKey].nNormalClear++;
        }
        else if (current.nChallengeBattleDiff == 2)
        {
            current.dictChallenge[current.eChallengeBatteKey].nHardClear++;
        }
        else if (current.nChallengeBattleDiff == 3)
        {
            current.dictChallenge[current.eChallengeBatteKey].nLegendClear++;
        }

        // Any non-negative difficulty grants a reward, so the difficulty must index the
        // challenge's reward lists.
        if (bPreClear == false && current.nChallengeBattleDiff >= 0)
        {
            var eItemType = BData.GetChallengeBattle(data.eKey).listRewardType[current.nChallengeBattleDiff];
            var strKey = BData.GetChallengeBattle(data.eKey).listReward[current.nChallengeBattleDiff];

            AddChallengeBattleReward(eItemType, strKey);
            bRewardClear = true;
        }

        // Saves on every counted clear, with or without a reward.
        SaveManager.PlayerDataSave();

        return bRewardClear;
    }

    /// <summary>
    /// Unlocks one challenge reward from its type and string; types not handled in the switch, such
    /// as eMaseog and eRebirthStoreItem, grant nothing here.
    /// </summary>
    public static void AddChallengeBattleReward(ItemType eType, string strReward)
    {
        short nIdx = 0;
        switch (eType)
        {
            case ItemType.eMW:
                nIdx = short.Parse(strReward);
                // For unit 1008 the unlock is skipped when the rebirth-store item eMWIrea has
                // already been bought.
                if (nIdx == 1008 && CheckBuyRebirthStoreItem(ValueKey.eMWIrea))
                    return;
                BData.AddUnlockMW(short.Parse(strReward));
                break;
            case ItemType.eRelic:
                AddUserUnlockRelic((RelicKey)Enum.Parse(typeof(RelicKey), strReward));
                break;
            case ItemType.eEquipment:
                AddUserUnlockUnitEquipment(short.Parse(strReward));
                break;
            case ItemType.eSkin:
                AddUserUnlockUnitSkin((UnitSkinKey)Enum.Parse(typeof(UnitSkinKey), strReward));
                break;
            case ItemType.eMWWake:
                nIdx = short.Parse(strReward);
                // The same id is checked against a different store item, eIreaWake, before the
                // wake skin is unlocked.
                if (nIdx == 1008 && CheckBuyRebirthStoreItem(ValueKey.eIreaWake))
                    return;
                AddUserUnlockUnitSkin(BData.GetUnitWakeSkin(short.Parse(strReward)));
                break;
            case ItemType.eMWBeyond:
                // Beyond rewards have no store check and always unlock the matching skin.
                AddUserUnlockUnitSkin(BData.GetUnitBeyondSkin(short.Parse(strReward)));
                break;
        }
    }

    /// <summary>
    /// Null-tolerant overload: a missing player record counts as not cleared.
    /// </summary>
    public static bool CheckChallengeBattleClear(PlayerChallengeBattle data, int nDiff)
    {
        if (data == null)
            return false;

        return CheckChallengeBattleClear(data.eKey, nDiff);
    }

    /// <summary>
    /// A difficulty counts as cleared once its counter is above zero.
    /// </summary>
    public static bool CheckChallengeBattleClear(ChallengeBattleKey eKey, int nDiff)
    {
        return GetChallengeBattleClearCnt(eKey, nDiff) > 0;
    }

    /// <summary>
    /// Returns the clear count for one difficulty; an unknown challenge or a difficulty outside 0
    /// to 3 gives 0.
    /// </summary>
    public static int GetChallengeBattleClearCnt(ChallengeBattleKey eKey, int nDiff)
    {
        if (current.dictChallenge.ContainsKey(eKey))
        {
            if (nDiff == 0)
            {
                return current.dictChallenge[eKey].nEasyClear;
            }
            else if (nDiff == 1)
            {
                return current.dictChallenge[eKey].nNormalClear;
            }
            else if (nDiff == 2)
            {
                return current.dictChallenge[eKey].nHardClear;
            }
            else if (nDiff == 3)
            {
                return current.dictChallenge[eKey].nLegendClear;
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns the raw reward string, which callers parse according to the reward type.
    /// </summary>
    public static string GetChallengeReward(ChallengeBattleKey eKey, int nDiff)
    {
        return BData.GetChallengeBattle(eKey).listReward[nDiff];
    }

    /// <summary>
    /// Builds the difficulty line: a label, then the level name and the mapped difficulty name from
    /// listDifficult in parentheses.
    /// </summary>
    public static string GetChallengeBattleDiffiDesc(ChallengeBattleKey eKey, int nDiff)
    {
        // eNone has no data entry, so it returns before BData is queried.
        if (eKey == ChallengeBattleKey.eNone)
            return string.Empty;

        var data = BData.GetChallengeBattle(eKey);

        var strDesc = "<color=orange>" + BData.GetStrings("UI0347") + "</color> : ";

        if (nDiff == 0)
        {
            strDesc = strDesc + BData.GetStrings("UI0348") + "(" + GC.GetDifficultName(data.listDifficult[nDiff], true, true) + ")";
        }
        else if (nDiff == 1)
        {
            strDesc = strDesc + BData.GetStrings("UI0349") + "(" + GC.GetDifficultName(data.listDifficult[nDiff], true, true) + ")";
        }
        else if (nDiff == 2)
        {
            strDesc = strDesc + BData.GetStrings("UI0192") + "(" + GC.GetDifficultName(data.listDifficult[nDiff], true, true) + ")";
        }
        else if (nDiff == 3)
        {
            strDesc = strDesc + BData.GetStrings("ui_legend") + "(" + GC.GetDifficultName(data.listDifficult[nDiff], true, true) + ")";
        }
        else
        {
            // Out-of-range difficulties append "???" and do not touch listDifficult.
            strDesc += "???";
        }

        return strDesc;
    }

    /// <summary>
    /// Buys the rebirth-store pack that contains the given skin's store item and unlocks that item,
    /// then does the same for the matching "Dummy" store keys.
    /// </summary>
    public static void BuyUnitSkin(UnitSkinKey eKey)
    {
        // Finds the store item for the skin, then the pack that holds it; with no pack nothing is
        // bought.
        var data = BData.GetRebirthPackOfItem(BData.GetRebirthStoreSkinIitem(eKey));

        if (data == null)
            return;

        var eItem = BData.GetRebirthStoreSkinIitem(eKey);

        // Stops when the pack's detail list does not include the item.
        if (!data.listDetail.Contains(eItem))
            return;

        BuyRebirthStore(data.eKey, 1);
        UnlockRebirthStoreItem(data.eKey, eItem, true, true);

        // The Dummy keys are built from enum names; Enum.Parse throws if a pack or item has no
        // Dummy counterpart.
        var eRebirthKey = (ValueKey)Enum.Parse(typeof(ValueKey), data.eKey.ToString() + "Dummy");
        var eRebirthItemKey = (ValueKey)Enum.Parse(typeof(ValueKey), eItem.ToString() + "Dummy");

        BuyRebirthStore(eRebirthKey, 1);
        UnlockRebirthStoreItem(eRebirthKey, eRebirthItemKey, true, true);

        // Pushes the updated purchase state to cloud save before the title page is refreshed.
        GPGSMgr.single.CloudSave();

        // Refreshes the title page only while it is open.
        if (pageTitle.obj != null)
        {
            pageTitle.obj.RefreshMW();
        }
    }

    #region Difficult

    #region RefreshAbsent

    /// <summary>
    /// 금지 항목 리프레쉬
    /// </summary>
    public static void RefreshAbsent()
    {
        // Rebuilds all six exclusion lists from scratch; each refresh clears its own list first.
        RefreshAbsentRelic();
        RefreshAbsentEvent();
        RefreshAbsentMonster();
        RefreshAbsentRoom();
        RefreshAbsentEquipment();
        RefreshAbsentSkill();
    }

    /// <summary>
    /// Combines both ban lists; a skill in both appears twice.
    /// </summary>
    public static void RefreshAbsentSkill()
    {
        listAbsentSkill.Clear();
        listAbsentSkill.AddRange(current.listBanUnlockSkill);
        listAbsentSkill.AddRange(current.listBanSkill);
    }

    /// <summary>
    /// Only the ban-unlock list is used, and every equipment entry flagged bEvent is excluded as
    /// well.
    /// </summary>
    public static void RefreshAbsentEquipment()
    {
        listAbsentEquipment.Clear();
        listAbsentEquipment.AddRange(current.listBanUnlockEquip);

        var listKey = new List<EquipmentData>(BData.dictEquipment.Values);

        for (int i = 0; i < listKey.Count; i++)
        {
            if (listKey[i].bEvent == true)
            {
                listAbsentEquipment.Add(listKey[i].sID);
                continue;
            }
        }
    }

    /// <summary>
    /// Rebuilds the room exclusions from both ban lists, the single-instance rooms already owned,
    /// and data flags.
    /// </summary>
    public static void RefreshAbsentRoom()
    {
        listAbsentRoom.Clear();
        listAbsentRoom.AddRange(current.listBanRoom);
        listAbsentRoom.AddRange(current.listBanUnlockRoom);

        // Altar and prison are excluded once the run already has one.
        if (bHaveAlter)
        {
            listAbsentRoom.Add(RoomKey.eAltar);
        }

        if (bHavePrison)
        {
            listAbsentRoom.Add(RoomKey.ePrison);
        }

        var listKey = new List<RoomData>(BData.dictRoomKind.Values);

        for (int i = 0; i < listKey.Count; i++)
        {
            // Skips rooms already excluded, but a room that is both above the difficulty and
            // flagged bEvent is added twice.
            if (listAbsentRoom.Contains(listKey[i].eRoomKey))
                continue;

            // Example: with nDifficult 2, a room whose nMinDifficult is 3 is excluded.
            if (GC.nDifficult < listKey[i].nMinDifficult)
            {
                listAbsentRoom.Add(listKey[i].eRoomKey);
            }

            if (listKey[i].bEvent == true)
            {
                listAbsentRoom.Add(listKey[i].eRoomKey);
                continue;
            }
        }
    }

    /// <summary>
    /// Rebuilds monster exclusions from both ban lists and from unit data flags.
    /// </summary>
    public static void RefreshAbsentMonster()
    {
        listAbsentMonster.Clear();
        listAbsentMonster.AddRange(current.listBanMonster);
        listAbsentMonster.AddRange(current.listBanUnlockMonster);

        var listKey = new List<UnitData>(BData.dictUnit.Values);

        for (int i = 0; i < listKey.Count; i++)
        {
            // While the eBreakIllusion challenge is played, every eMonGirl unit is excluded.
            if(isPlayingChallenge(ChallengeBattleKey.eBreakIllusion) && 
                listKey[i].eUnitType == UnitType.eMonGirl && 
                listAbsentMonster.Contains(listKey[i].sID) == false)
            {
                listAbsentMonster.Add(listKey[i].sID);
            }

            if (listKey[i].bEvent == true)
            {
                if (listAbsentMonster.Contains(listKey[i].sID) == false)
                    listAbsentMonster.Add(listKey[i].sID);
            }

            // Fallen heroes and units with a recipe are always excluded; these two checks do not
            // test for duplicates.
            if (listKey[i].eUnitType == UnitType.eHeroFallen)
            {
                listAbsentMonster.Add(listKey[i].sID);
            }

            if (listKey[i].listRecipe.Count > 0)
            {
                listAbsentMonster.Add(listKey[i].sID);
            }
        }
    }

    /// <summary>
    /// Rebuilds relic exclusions from both ban lists, relics already held, event results, the
    /// active challenge and data flags.
    /// </summary>
    public static void RefreshAbsentRelic()
    {
        listAbsentRelic.Clear();
        listAbsentRelic.AddRange(current.listBanRelic);
        listAbsentRelic.AddRange(current.listBanUnlockRelic);

        // Relics the player already holds are excluded unless their data is marked bLoop, which
        // lets them be offered again.
        var listKey = new List<RelicKey>(current.dictRelic.Keys);

        for (int i = 0; i < listKey.Count; i++)
        {
            if (BData.GetRelic(listKey[i]).bLoop)
                continue;

            if (listAbsentRelic.Contains(listKey[i]) == false)
                listAbsentRelic.Add(listKey[i]);
        }

        //무의 수도사 퇴치 시작
        if(current.listEvent.Contains(EventKey.eWatchMasterGivePotion))
        {
            listAbsentRelic.Add(RelicKey.eUnknowRelic12);
        } //무의 수도사 퇴치 끝

        //어둠의 여신을 만들자 시작
        if (current.listEvent.Contains(EventKey.eShadeGoddessShowGoddess))
        {
            listAbsentRelic.Add(RelicKey.eUnknowRelic7);
        }
        //어둠의 여신을 만들자 끝

        //초대받지 않은 손님 시작
        if (current.listEvent.Contains(EventKey.eSwampMonsterGet))
        {
            listAbsentRelic.Add(RelicKey.eUnknowRelic13);
        }
        //초대받지 않은 손님 끝

        //성배는 없다() 아티팩트 퇴치 시작
        if (current.listEvent.Contains(EventKey.eHolyGrailMakerMake))
        {
            listAbsentRelic.Add(RelicKey.eAltarRangeInc);
        }
        //성배는 없다() 유물 퇴치

        //챌린지 전용 유물 삭제
        if(isPlayingChallenge(ChallengeBattleKey.ePoorTenant))
        {
            listAbsentRelic.Add(RelicKey.eDungeonExpandBottom);
            listAbsentRelic.Add(RelicKey.eDungeonExpandTop);
            listAbsentRelic.Add(RelicKey.eDungeonExpand);
            listAbsentRelic.Add(RelicKey.eDungeonExpand2);
            listAbsentRelic.Add(RelicKey.eDungeonExpand3);
        }
        else if(isPlayingChallenge(ChallengeBattleKey.eMetronome))
        {
            listAbsentRelic.Add(RelicKey.eUnknowRelic12);
            listAbsentRelic.Add(RelicKey.eUnknowRelic13);
            listAbsentRelic.Add(RelicKey.eHasteRdcDmg);
            listAbsentRelic.Add(RelicKey.eHasteIncEffectByStack);
            listAbsentRelic.Add(RelicKey.eBurnGiveHasteByAttack);
        }
        else if(isPlayingChallenge(ChallengeBattleKey.eChoiceAB))
        {
            listAbsentRelic.Add(RelicKey.eBookSale);
        }
        else if (isPlayingChallenge(ChallengeBattleKey.eBreakIllusion))
        {
            listAbsentRelic.Add(RelicKey.eGirlPanties);
        }

        // Every relic flagged bEvent in the data table is also excluded, without duplicates.
        listKey = new List<RelicKey>(BData.dictRelic.Keys);
        for (int i = 0; i < listKey.Count; ++i)
        {
            if (BData.GetRelic(listKey[i]).bEvent == true)
            {
                if (listAbsentRelic.Contains(listKey[i]) == false)
                {
                    listAbsentRelic.Add(listKey[i]);
                }
            }
        }

        // Without an altar, the three relics in this block are excluded.
        var bAltarExcept = bHaveAlter;

        if (bAltarExcept == false)
        {
            if (listAbsentRelic.Contains(RelicKey.eAltarRangeInc) == false)
            {
                listAbsentRelic.Add(RelicKey.eAltarRangeInc);
            }

            if (listAbsentRelic.Contains(RelicKey.eBreakenSoul) == false)
            {
                listAbsentRelic.Add(RelicKey.eBreakenSoul);
            }

            if (listAbsentRelic.Contains(RelicKey.eMaxSoulInc) == false)
            {
                listAbsentRelic.Add(RelicKey.eMaxSoulInc);
            }
        }
    }

    /// <summary>
    /// Rebuilds event exclusions: bans, the eCareMawang challenge rule, then a pass over the start
    /// events in BData.listEventStart.
    /// </summary>
    public static void RefreshAbsentEvent()
    {
        listAbsentEvent.Clear();

        listAbsentEvent.AddRange(current.listBanEvent);
        listAbsentEvent.AddRange(current.listBanUnlockEvent);

        if (isPlayingChallenge(ChallengeBattleKey.eCareMawang))
        {
            listAbsentEvent.Add(EventKey.eBloodPortal);
        }

        var listKey = BData.listEventStart;

        for (int i = 0; i < listKey.Count; ++i)
        {
            var data = BData.GetEvent(listKey[i]);

            // An event that has already happened is excluded unless its data marks it as
            // repeatable.
            if (current.listEvent.Contains(listKey[i]) && data.bRepeat == false)
            {
                listAbsentEvent.Add(listKey[i]);
                continue;
            }

            // The event's own start terms must all pass, or the event is excluded.
            if (CheckEventTerms(data.arrTerms, data.arrTermsValue) == false)
            {
                listAbsentEvent.Add(listKey[i]);
                continue;
            }

            // Locked events stay excluded until they appear in the player's unlocked events.
            if (data.bLock)
            {
                if (current.listUnlockEvent.Contains(data.eKey))
                {
                }
                else
                {
                    listAbsentEvent.Add(listKey[i]);
                    continue;
                }
            }

            //조건포함 블럭 이벤트 시작
            bool bNeedTerms01 = true;
            bool bNeedTerms02 = true;
            bool bNeedTerms03 = true;

            // Each command group passes only if every term in it passes; an empty group stays true
            // and so keeps the event available.
            for (int j = 0; j < data.arrCmdTerms01.Length; ++j)
            {
                if (CheckEventTerms(data.arrCmdTerms01[j], data.arrCmdTermsValue01[j]) == false)
                {
                    bNeedTerms01 = false;
                    break;
                }
            }

            for (int j = 0; j < data.arrCmdTerms02.Length; ++j)
            {
                if (CheckEventTerms(data.arrCmdTerms02[j], data.arrCmdTermsValue02[j]) == false)
                {
                    bNeedTerms02 = false;
                    break;
                }
            }

            for (int j = 0; j < data.arrCmdTerms03.Length; ++j)
            {
                if (CheckEventTerms(data.arrCmdTerms03[j], data.arrCmdTermsValue03[j]) == false)
                {
                    bNeedTerms03 = false;
                    break;
                }
            }

            // The event is excluded only when all three command groups fail; one passing group is
            // enough to keep it.
            if (bNeedTerms01 == false && bNeedTerms02 == false && bNeedTerms03 == false)
            {
                // Skips the add when the event is already excluded, for example through a ban
                // list.
                if(listAbsentEvent.Contains(listKey[i]))
                {
                    continue;
                }

                listAbsentEvent.Add(listKey[i]);
                continue;
            }
        }
    }
    
    /// <summary>
    /// Wraps one term and its value into one-element arrays so the array overload can check it.
    /// </summary>
    public static bool CheckEventTerms(EventTerms eTerms, string strTermsValue)
    {
        EventTerms[] arrTerms = { eTerms };
        string[] arrTermsValue = { strTermsValue };

        return CheckEventTerms(arrTerms, arrTermsValue);
    }
    
    /// <summary>
    /// Checks terms in order against the current run; the first failing term returns false, and an
    /// empty array returns true.
    /// </summary>
    public static bool CheckEventTerms(EventTerms[] arrTerms, string[] arrTermsValue)
    {
        // arrTermsValue is read at the same index as arrTerms, so it must be at least as long.
        for (int i = 0; i < arrTerms.Length; ++i)
        {
            var eKey = arrTerms[i];
            var strValue = arrTermsValue[i];
            List<PlayerAreaData> listKey;
            List<PlayerPrisonerData> listPrisonerKey;

            EventKey eventKey;
            RelicKey relicKey;
            RoomKey monRoomKey;
            short nMonsterKey;
            long nValueKey;
            int nValue;
            BookKey eBookKey;

            eventKey = EventKey.eNone;
            relicKey = RelicKey.eNone;
            monRoomKey = RoomKey.eNone;
            nMonsterKey = -1;
            nValueKey = -1;
            nValue = -1;
            eBookKey = BookKey.eNone;

            // Term types not handled here pass silently.
            switch (eKey)
            {
                case EventTerms.eNeedEvent:
                    // The value comes back boxed from GetEventTermsValue, so each cast must match
                    // the type that method returns for the term.
                    eventKey = (EventKey)GetEventTermsValue(eKey, strValue);
                    if (current.listEvent.Contains(eventKey) == false)
                        return false;
                    break;
                case EventTerms.eUnNeedEvent:
                    eventKey = (EventKey)GetEventTermsValue(eKey, strValue);
                    if (current.listEvent.Contains(eventKey) == true)
                        return false;
                    break;
                case EventTerms.eNeedRelic:
                    relicKey = (RelicKey)GetEventTermsValue(eKey, strValue);
                    if (CheckRelic(relicKey) == false)
                        return false;
                    break;
                case EventTerms.eUnNeedRelic:
                    relicKey = (RelicKey)GetEventTermsValue(eKey, strValue);
                    if (CheckRelic(relicKey) == true)
                        return false;
                    break;
                case EventTerms.eNeedRoom:
                    monRoomKey = (RoomKey)GetEventTermsValue(eKey, strValue);
                    if (dictHaveRoom.ContainsKey(monRoomKey) == false)
                        return false;
                    break;
                case EventTerms.eUnNeedRoom:
                    monRoomKey = (RoomKey)GetEventTermsValue(eKey, strValue);
                    if (dictHaveRoom.ContainsKey(monRoomKey) == true)
                        return false;
                    break;
                case EventTerms.eNeedMonster:
                    nMonsterKey = (short)GetEventTermsValue(eKey, strValue);
                    if (dictHaveUnit.ContainsKey(nMonsterKey) == false)
                        return false;
                    break;
                case EventTerms.eUnNeedMonster:
                    nMonsterKey = (short)GetEventTermsValue(eKey, strValue);
                    if (dictHaveUnit.ContainsKey(nMonsterKey) == true)
                        return false;
                    break;
                case EventTerms.eNeedGold:
                case EventTerms.eNeedGoldSlimeTicket:
                case EventTerms.eNeedGoldBuyRelic:
                case EventTerms.eNeedGoldPrisonerBuy5:
                case EventTerms.eNeedGoldPrisonerBuy10:
                    nValueKey = (long)GetEventTermsValue(eKey, strValue);
                    // All five gold terms compare against the threshold returned by
                    // GetEventTermsValue, which scales it for the buy and ticket variants.
                    if ((long)nRefGold < nValueKey)
                        return false;
                    break;
                case EventTerms.eUnNeedGold:
                    nValueKey = (long)GetEventTermsValue(eKey, strValue);
                    if ((long)nRefGold >= nValueKey)
                        return false;
                    break;
                case EventTerms.eNeedSoul:
                case EventTerms.eNeedSoulBuyDream:
                    nValueKey = (long)GetEventTermsValue(eKey, strValue);
                    if ((long)uRefSoul < nValueKey)
                        return false;
                    break;
                case EventTerms.eUnNeedSoul:
                    nValueKey = (long)GetEventTermsValue(eKey, strValue);
                    if ((long)uRefSoul >= nValueKey)
                        return false;
                    break;
                case EventTerms.eNeedDays:
                    nValue = (int)GetEventTermsValue(eKey, strValue);
                    if ((int)nRefDay < nValue)
                        return false;
                    break;
                case EventTerms.eUnNeedDays:
                    nValue = (int)GetEventTermsValue(eKey, strValue);
                    if ((int)nRefDay >= nValue)
                        return false;
                    break;
                case EventTerms.eNeedReadBook:
                    eBookKey = (BookKey)GetEventTermsValue(eKey, strValue);
                    if (isBookRead(eBookKey) == false)
                        return false;
                    break;
                case EventTerms.eUnNeedReadBook:
                    eBookKey = (BookKey)GetEventTermsValue(eKey, strValue);
                    if (isBookRead(eBookKey) == true)
                        return false;
                    break;
                case EventTerms.eNeedRelicCount:
                    nValue = (int)GetEventTermsValue(eKey, strValue);
                    // Passes when the player has at least the given number of relics.
                    if (nValue > nRelicCount)
                        return false;
                    break;
                case EventTerms.eNeedMonsterCount:
                    nValue = (int)GetEventTermsValue(eKey, strValue);
                    // Counts the list returned by GetPlayerMonsterList(true) against the required
                    // number.
                    if (nValue > GetPlayerMonsterList(true).Count)
                        return false;
                    break;
                case EventTerms.eNeedPrisonerCount:
                    nValue = (int)GetEventTermsValue(eKey, strValue);
                    if (GetPlayerPrisonerList(true).Count < nValue)
                        return false;
                    break;
                case EventTerms.eUnNeedMonsterRecipe:
                    nMonsterKey = (short)GetEventTermsValue(eKey, strValue);
                    if (BData.listUnlockModiMonster.Contains(BData.GetUnit(nMonsterKey)))
                        return false;
                    break;
                case EventTerms.eUnNeedRoomRecipe:
                    monRoomKey = (RoomKey)GetEventTermsValue(eKey, strValue);
                    if (BData.listUnlockModiRoom.Contains(BData.GetRoom(monRoomKey)))
                        return false;
                    break;
                case EventTerms.eUnNeedBook:
                    eBookKey = (BookKey)GetEventTermsValue(eKey, strValue);
                    if (current.dictBook.ContainsKey(eBookKey))
                        return false;
                    break;
                case EventTerms.eNeedMonsterNoTorture:
                    nMonsterKey = (short)GetEventTermsValue(eKey, strValue);
                    if (dictHaveUnitNoTorturing.ContainsKey(nMonsterKey) == false)
                        return false;
                    break;
                // This and the following cases return at once, so terms later in the array are not
                // checked.
                case EventTerms.eNeedPrisoner:
                    nMonsterKey = (short)GetEventTermsValue(eKey, strValue);
                    listPrisonerKey = GetPlayerPrisonerList(true);
                    // Passes as soon as one prisoner has the given unit id; with no prisoners it
                    // fails.
                    for (int j = 0; j < listPrisonerKey.Count; j++)
                    {
                        if (listPrisonerKey[j].sID == nMonsterKey)
                            return true;
                    }
                    return false;
                case EventTerms.eUnNeedPrisoner:
                    nMonsterKey = (short)GetEventTermsValue(eKey, strValue);
                    listPrisonerKey = GetPlayerPrisonerList(true);
                    for (int j = 0; j < listPrisonerKey.Count; j++)
                    {
                        if (listPrisonerKey[j].sID == nMonsterKey)
                            return false;
                    }
                    return true;
                case EventTerms.eNeedNoneUpgradeRoom:
                    // Counts placed rooms that are not shrines and can still be upgraded.
                    listKey = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
                    int nTmpCount = 0;

                    for (int j = 0; j < listKey.Count; j++)
                    {
                        if (listKey[j].eRoomID == RoomKey.eNone)
                            continue;

                        // Example: value "2" with three placed rooms, one a shrine and one not
                        // upgradable, counts 1 and fails.
                        if ((int)listKey[j].eRoomID == 0 || BData.GetRoom(listKey[j].eRoomID).eRoomType == RoomType.eShrine )
                            continue;

                        if (listKey[j].isUpgradable == false)
                            continue;

                        nTmpCount++;
                    }

                    if (nTmpCount < (int)GetEventTermsValue(eKey, strValue))
                        return false;

                    return true;
                case EventTerms.eNeedRoomCount:
                    // Counts every placed room in the blueprint, shrines included; nTmpCount is
                    // the variable declared in the previous case.
                    listKey = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
                    nTmpCount = 0;

                    for (int j = 0; j < listKey.Count; j++)
                    {
                        if (listKey[j].eRoomID == RoomKey.eNone)
                            continue;

                        if ((int)listKey[j].eRoomID == 0)
                            continue;

                        nTmpCount++;
                    }

                    if (nTmpCount < (int)GetEventTermsValue(eKey, strValue))
                        return false;

                    return true;
                case EventTerms.eNeedAlter:
                    {
                        if (bHaveAlter)
                            return true;
                        else
                            return false;
                    }
                case EventTerms.eNeedPrison:
                    {
                        if (bHavePrison)
                            return true;
                        else
                            return false;
                    }
                case EventTerms.eNeedDifficult:
                    {
                        // Passes when the current difficulty is at least the term's value.
                        if (GC.nDifficult >= (int)GetEventTermsValue(eKey, strValue))
                            return true;

                        return false;
                    }

            }
        }
        // Reached only when every term passed without an early return.
        return true;
    }
    
    /// <summary>
    /// 조건 값 가져오기
    /// </summary>
    public static object GetEventTermsValue(EventTerms eKey, string strTermsVal)
    {
        // Parses a term's string into the type its check expects; a malformed string throws from
        // Parse.
        switch (eKey)
        {
            case EventTerms.eNeedEvent:
            case EventTerms.eUnNeedEvent:
                return (EventKey)Enum.Parse(typeof(EventKey), strTermsVal);
            case EventTerms.eNeedRelic:
            case EventTerms.eUnNeedRelic:
                return (RelicKey)Enum.Parse(typeof(RelicKey), strTermsVal);
            case EventTerms.eNeedRoom:
            case EventTerms.eUnNeedRoom:
            case EventTerms.eUnNeedRoomRecipe:
                return (RoomKey)Enum.Parse(typeof(RoomKey), strTermsVal);
            case EventTerms.eNeedMonster:
            case EventTerms.eUnNeedMonster:
            case EventTerms.eUnNeedMonsterRecipe:
            case EventTerms.eNeedMonsterNoTorture:
            case EventTerms.eNeedPrisoner:
            case EventTerms.eUnNeedPrisoner:
                // Monster and prisoner terms use 16-bit ids, matching the short casts in
                // CheckEventTerms.
                return Int16.Parse(strTermsVal);
            case EventTerms.eNeedGold:
            case EventTerms.eUnNeedGold:
            case EventTerms.eNeedSoul:
            case EventTerms.eUnNeedSoul:
                return Int64.Parse(strTermsVal);
            case EventTerms.eNeedDays:
            case EventTerms.eUnNeedDays:
            case EventTerms.eNeedRelicCount:
            case EventTerms.eNeedMonsterCount:
            case EventTerms.eNeedPrisonerCount:
            case EventTerms.eNeedNoneUpgradeRoom:
            case EventTerms.eNeedRoomCount:
            case EventTerms.eNeedDifficult:
                return Int32.Parse(strTermsVal);
            case EventTerms.eNeedReadBook:
            case EventTerms.eUnNeedReadBook:
            case EventTerms.eUnNeedBook:
                return (BookKey)Enum.Parse(typeof(BookKey), strTermsVal);

            case EventTerms.eNeedGoldBuyRelic:
                // The relic price grows with each purchase: "300" with a counter of 2 gives 300 ×
                // 3 = 900.
                return Int64.Parse(strTermsVal) * (GC.GetInt(ValueKey.eEventBuyRelic) + 1);
            case EventTerms.eNeedGoldSlimeTicket:
                // The ticket price rises by one per day: "100" on day 5 gives 105.
                return Int64.Parse(strTermsVal) + (int)GC.nRefDay;
            case EventTerms.eNeedGoldPrisonerBuy5:
            case EventTerms.eNeedGoldPrisonerBuy10:
                // Prisoner and dream prices are multiplied by their purchase counter plus one,
                // like the relic price.
                return ((long)GC.GetInt(ValueKey.eBuyPrisonerByEvent) + 1) * Int64.Parse(strTermsVal);
            case EventTerms.eNeedSoulBuyDream:
                return ((long)GC.GetInt(ValueKey.eBuyDreamByEvent) + 1) * Int64.Parse(strTermsVal);
        }

        // Terms without a parsed value, such as eNeedAlter and eNeedPrison, return null; their
        // checks never read it.
        return null;
    }
    #endregion

    /// <summary>
    /// Copies a placed area into a new battle record; the buff arrays are copied element by element
    /// into new arrays, so changing the battle record's arrays leaves the player data's arrays
    /// unchanged.
    /// </summary>
    public static BattleAreaData CreateNewBattleArea(PlayerAreaData pData)
    {
        BattleAreaData bData = new BattleAreaData();
        bData.uID = pData.uID;
        bData.nLevel = pData.nLevel;
        bData.bUpgrade = pData.bRoomUpgrade;
        bData.nUpgrade = pData.nUpgrade;
        bData.eRoomID = pData.eRoomID;
        bData.fValue1 = pData.fValue1;
        bData.fValue2 = pData.fValue2;
        bData.fDamage = pData.fDamage;
        // Both buff arrays must be non-null, since their lengths are read to size the copies.
        bData.arrBuffKey = new BuffKey[pData.arrBuffKey.Length];
        for (int i = 0; i < bData.arrBuffKey.Length; i++)
        {
            bData.arrBuffKey[i] = pData.arrBuffKey[i];
        }
        bData.arrBuffValue = new int[pData.arrBuffValue.Length];
        for (int i = 0; i < bData.arrBuffValue.Length; i++)
        {
            bData.arrBuffValue[i] = pData.arrBuffValue[i];
        }
        return bData;
    }


    #endregion
}
