/*
 * Static helpers on the partial GC class that read and change the current save (`current`) and the
 * static data tables in BData. Tooltips all go through one shared TooltipScroll instance that is
 * created from a prefab on first use and reused afterward. Store and skill prices start from a
 * base, grow with purchase counters kept as ValueKey integers, and then have relic, difficulty,
 * world and gold-sale factors applied. Hero upgrade cards are drawn by a weighted roll that
 * favours cards the player owns fewer of, and AddHeroUpgrade records a chosen card and applies its
 * one-off effect to gold, soul, rooms or monsters. Other members count rooms and monsters, track
 * shop and quest state, derive limits from rebirth store factors, and build challenge battle text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Purchasing;

public partial class GC : MonoBehaviour
{
    /// <summary>
    /// Reuses the static tooltipScroll, instantiating the "TooltipScroll" prefab only when none
    /// exists yet; ableToDisappear is assigned after InitTooltip, so the caller's value is the one
    /// left on the component.
    /// </summary>
    public static void SetTooltip(string str, RectTransform trParent, RectTransform rtTopParent, bool bRev = false,
        RectTransform rtPopup = null, float height = 0f, bool ableToDisappear = true)
    {
        if (tooltipScroll == null)
        {
            var obj = Instantiate(ResourceMgr.GetEtcPrefab("TooltipScroll"));
            tooltipScroll = obj.GetComponent<TooltipScroll>();
        }
        else
        {
            // Turning an existing instance off here and back on below makes Unity run its
            // OnDisable and OnEnable handlers on every call, not only on first creation.
            tooltipScroll.gameObject.SetActive(false);
        }

        tooltipScroll.gameObject.SetActive(true);
        tooltipScroll.InitTooltip(str, trParent, rtTopParent, bRev, rtPopup, height);
        tooltipScroll.ableToDisappear = ableToDisappear;
    }

    /// <summary>
    /// Single-entry form of the simple tooltip: hides every pooled row, then initialises one title
    /// and description with the bBottom argument fixed to false.
    /// </summary>
    public static void SetSimpleTooltip(string strTitle, string strDesc, RectTransform trParent, RectTransform rtTopParent, bool bRev = false,
        RectTransform rtPopup = null, float height = 0f, bool bCenterBottom = false)
    {
        if (tooltipScroll == null)
        {
            var obj = Instantiate(ResourceMgr.GetEtcPrefab("TooltipScroll"));
            tooltipScroll = obj.GetComponent<TooltipScroll>();
        }
        else
        {
            tooltipScroll.gameObject.SetActive(false);
        }

        tooltipScroll.gameObject.SetActive(true);
        // Rows left over from an earlier tooltip are hidden first, so only what InitSimpleTootip
        // sets up on this call can show.
        for (int i = 0; i < tooltipScroll.listItem.Count; i++)
        {
            tooltipScroll.listItem[i].gameObject.SetActive(false);
        }
        tooltipScroll.InitSimpleTootip(strTitle, strDesc, trParent, rtTopParent, bRev, rtPopup, height, bCenterBottom, false);
    }

    /// <summary>
    /// Multi-entry form: calls InitSimpleTootip once per title, in order; bForceGenerate
    /// instantiates a fresh instance even when one exists and repoints tooltipScroll at it, leaving
    /// the previous instance untouched by this method.
    /// </summary>
    public static void SetSimpleTooltip(List<string> strTitle, List<string> strDesc, RectTransform trParent, RectTransform rtTopParent, bool bRev = false,
       RectTransform rtPopup = null, float height = 0f, bool bCenterBottom = false, bool bBottom = false, bool bForceGenerate = false)
    {
        if (tooltipScroll == null || bForceGenerate)
        {
            var obj = Instantiate(ResourceMgr.GetEtcPrefab("TooltipScroll"));
            tooltipScroll = obj.GetComponent<TooltipScroll>();
        }
        else
        {
            tooltipScroll.gameObject.SetActive(false);
        }

        tooltipScroll.gameObject.SetActive(true);
        for (int i = 0; i < tooltipScroll.listItem.Count; i++)
        {
            tooltipScroll.listItem[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < strTitle.Count; i++)
        {
            // Descriptions pair with titles by index; a title without a matching description gets
            // an empty string, e.g. 3 titles and 2 descriptions give the third row no description.
            tooltipScroll.InitSimpleTootip(strTitle[i], (strDesc.Count > i) ? strDesc[i] : string.Empty, trParent, rtTopParent, bRev, rtPopup, height, bCenterBottom, bBottom);
        }
    }

    /// <summary>
    /// Returns 999999 for a key missing from BData.dictActionStore. Otherwise the price is nPrice
    /// plus nInc times the purchase counter tied to the key, e.g. nPrice 100, nInc 20 and a counter
    /// of 3 give 160; keys not in the switch keep the bare nPrice. The int result is widened to
    /// long on return.
    /// </summary>
    public static long GetStorePrice(CALMENO.ActionStoreKey eKey)
    {
        if (!BData.dictActionStore.ContainsKey(eKey))
            return 999999;

        var data = BData.GetActionStoreData(eKey);
        int price = data.nPrice;
        switch (eKey)
        {
            case ActionStoreKey.eEquipChange:
                price += data.nInc * GetInt(ValueKey.eStoreBuyEquipChange);
                break;
            case ActionStoreKey.eEquipPack:
                price += data.nInc * GetInt(ValueKey.eStoreBuyEquipPack);
                break;
            case ActionStoreKey.eRoomLvUp:
                price += data.nInc * GetInt(ValueKey.eStoreBuyRoomLvUp);
                break;
            case ActionStoreKey.eEgg:
                price += data.nInc * GetInt(ValueKey.eStoreBuyEgg);
                break;
            case ActionStoreKey.eMonCompose:
                price += data.nInc * GetInt(ValueKey.eStoreBuyMonCompose);
                break;
            case ActionStoreKey.eMWCompose:
                price += data.nInc * GetInt(ValueKey.eStoreBuyMWCompose);
                break;
            case ActionStoreKey.eBuildPack:
                price += data.nInc * GetInt(ValueKey.eStoreBuyBuild);
                break;
            case ActionStoreKey.eRoomModi:
                price += data.nInc * GetInt(ValueKey.eStoreBuyRoomModi);
                break;
            case ActionStoreKey.eMonModi:
                price += data.nInc * GetInt(ValueKey.eStoreBuyMonModi);
                break;
            case ActionStoreKey.eMonLvUp:
                price += data.nInc * GetInt(ValueKey.eStoreBuyMonLvUp);
                break;
        }

        // The relic value is subtracted from 1 and the difficulty value 12 is added to 1, then the
        // product is rounded up; e.g. 160 with a relic value of 0.25 and a difficulty value of 0
        // gives 120.
        price = Mathf.CeilToInt(price * (1f - GetRelicValue01(RelicKey.eTransDeed)) * (1f + GetDifficultValue(12)));

        // The else-if chain means at most one dealer sale applies, chosen by the store entry's
        // task type and only when the matching world is active for the player.
        if (data.eType == TaskKey.eMonsterDealer && CheckPlayerWorld(WorldKey.eMonsterDealerSale))
        {
            price = Mathf.RoundToInt(price * (1f - GetWorldValue(WorldKey.eMonsterDealerSale)));
        }
        else if (data.eType == TaskKey.eRoomDealer && CheckPlayerWorld(WorldKey.eRoomDealerSale))
        {
            price = Mathf.RoundToInt(price * (1f - GetWorldValue(WorldKey.eRoomDealerSale)));
        }
        else if (data.eType == TaskKey.eEquipmentDealer && CheckPlayerWorld(WorldKey.eEquipDealerSale))
        {
            price = Mathf.RoundToInt(price * (1f - GetWorldValue(WorldKey.eEquipDealerSale)));
        }

        // The gold sale service multiplier is applied last for every key, rounding to the nearest
        // integer.
        price = Mathf.RoundToInt(price * fGoldSaleService);
        return price;
    }

    /// <summary>
    /// Counts blueprint areas per room ID; areas whose eRoomID is eNone are counted too, under that
    /// key.
    /// </summary>
    public static Dictionary<RoomKey, int> GetCountByRoomKey()
    {
        var result = new Dictionary<RoomKey, int>();

        var listData = new List<CALMENO.PlayerAreaData>(current.dictAreaBlueprint.Values);
        for (int i = 0; i < listData.Count; i++)
        {
            if (result.ContainsKey(listData[i].eRoomID))
            {
                result[listData[i].eRoomID] += 1;
            }
            else
            {
                result.Add(listData[i].eRoomID, 1);
            }
        }

        return result;
    }

    /// <summary>
    /// Builds an sID to count map over GetPlayerMonsterList(true), so several monsters of the same
    /// kind add up under one key.
    /// </summary>
    public static Dictionary<short, int> GetPlayerMonsterCountBySID()
    {
        var result = new Dictionary<short, int>();

        var listData = GetPlayerMonsterList(true);
        for (int i = 0; i < listData.Count; i++)
        {
            if (result.ContainsKey(listData[i].sID))
            {
                result[listData[i].sID] += 1;
            }
            else
            {
                result.Add(listData[i].sID, 1);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns null when the rebirth store has no entry for the key.
    /// </summary>
    public static CALMENO.PlayerRebirthStoreData GetPlayerRebirthStoreData(ValueKey eKey)
    {
        if (current.dictRebirthStore.ContainsKey(eKey))
            return current.dictRebirthStore[eKey];

        return null;
    }

    /// <summary>
    /// eKey names a detail inside the eRebirthPack1 pack; the count is overwritten only when that
    /// pack and that detail already exist, and nothing is added otherwise.
    /// </summary>
    public static void SetPLayerRebirthStoreDataCnt(ValueKey eKey, int nCnt)
    {
        if (current.dictRebirthStore.ContainsKey(ValueKey.eRebirthPack1))
        {
            var pData = current.dictRebirthStore[ValueKey.eRebirthPack1];
            if (pData.dictDetail.ContainsKey(eKey))
            {
                pData.dictDetail[eKey] = nCnt;
            }
        }
        return;
    }

    /// <summary>
    /// Returns 0 when either the pack or its detail entry is missing.
    /// </summary>
    public static int GetPlayerRebirthStoreDetailCnt(ValueKey ePackKey, ValueKey eDetailKey)
    {
        if (current.dictRebirthStore.ContainsKey(ePackKey))
        {
            var pData = current.dictRebirthStore[ePackKey];
            if (pData.dictDetail.ContainsKey(eDetailKey))
            {
                return pData.dictDetail[eDetailKey];
            }
            return 0;
        }

        return 0;
    }

    /// <summary>
    /// Each extra skill costs 5 more than the one before it, starting from 10 + 5 × the
    /// eChangeUnitSkill counter; e.g. a counter of 2 and nAddSkillCnt 3 give 20 + 25 + 30 = 75.
    /// Values of 0 or 1 both pay only the first term.
    /// </summary>
    public static int GetChangeUnitSkillPrice(int nAddSkillCnt)
    {
        int price = 10 + (5 * GetInt(ValueKey.eChangeUnitSkill));
        for (int i = 1; i < nAddSkillCnt; i++)
            price += 10 + (5 * (GetInt(ValueKey.eChangeUnitSkill) + i));

        if (CheckPlayerWorld(WorldKey.eFortunetellerSale))
        {
            // With the fortuneteller sale world active, the total is reduced by that world value
            // and rounded to the nearest integer.
            price = Mathf.RoundToInt(price * (1f - GetWorldValue(WorldKey.eFortunetellerSale)));
        }

        return price;
    }

    /// <summary>
    /// Creates dictShop on demand so the shop helpers work on saves that lack it; an ID never
    /// bought reads as 0.
    /// </summary>
    public static int GetShopPurchase(CALMENO.ShopID eID)
    {
        if (current.dictShop == null)
            current.dictShop = new Dictionary<ShopID, ObscuredInt>();

        if (current.dictShop.ContainsKey(eID))
            return current.dictShop[eID];

        return 0;
    }

    /// <summary>
    /// Adds the entry at 0 before incrementing, so the first purchase leaves a count of 1.
    /// </summary>
    public static void AddShopPurchase(CALMENO.ShopID eID)
    {
        if (current.dictShop == null)
            current.dictShop = new Dictionary<ShopID, ObscuredInt>();

        if (!current.dictShop.ContainsKey(eID))
            current.dictShop.Add(eID, 0);

        current.dictShop[eID] += 1;
    }

    /// <summary>
    /// Does nothing for an ID with no entry; otherwise decrements and drops the entry once it
    /// reaches 0 or below, so GetShopPurchase reads 0 and CheckShopPurchase turns false again.
    /// </summary>
    public static void RemoveShopPurchase(CALMENO.ShopID eID)
    {
        if (current.dictShop == null)
            current.dictShop = new Dictionary<ShopID, ObscuredInt>();

        if (!current.dictShop.ContainsKey(eID))
            return;

        current.dictShop[eID] -= 1;

        if (current.dictShop[eID] <= 0)
            current.dictShop.Remove(eID);
    }

    /// <summary>
    /// True once at least one purchase of the ID is recorded.
    /// </summary>
    public static bool CheckShopPurchase(CALMENO.ShopID eID)
    {
        return GetShopPurchase(eID) > 0;
    }

    /// <summary>
    /// Returns false for units with an empty recipe list; otherwise true only if the player owns a
    /// monster with that sID in GetPlayerMonsterList(false).
    /// </summary>
    public static bool CheckSpecialModiMonster(short sID)
    {
        if (BData.GetUnit(sID).listRecipe.Count == 0)
            return false;

        var listMonster = GetPlayerMonsterList(false);
        for(int i = 0; i < listMonster.Count; i++)
        {
            if (listMonster[i].sID == sID)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Chooses the UI font by option.nLanguage: 1 and then 3 or 4 get their own fonts, and every
    /// other value falls back to "GyeonggiBatang".
    /// </summary>
    public static Font fontText
    {
        get
        {
            if (option.nLanguage == 1)  // 일본어
                return ResourceMgr.GetFont("JKG-M_3");
            else if (option.nLanguage == 3 || option.nLanguage == 4)
            {
                return ResourceMgr.GetFont("TapTap");
            }
            return ResourceMgr.GetFont("GyeonggiBatang");
        }
    }

    /// <summary>
    /// Returns 0.95 for exactly the language values that get a non-default font in fontText and 1
    /// otherwise; the two getters need to stay in step.
    /// </summary>
    public static float fFontSize
    {
        get
        {
            if (option.nLanguage == 1)  // 일본어
                return 0.95f;
            else if (option.nLanguage == 3 || option.nLanguage == 4)
            {
                return 0.95f;
            }
            return 1f;
        }
    }

    /// <summary>
    /// Base maximum is 9. Keys mapped in the switch add the fValue of their rebirth store "Wake"
    /// item once it is bought. eMWTest9 adds 5 after a difficulty-2 clear of ePrimitiveBattle, and
    /// eMWTest8 adds at most 5 even when both its clear and its item hold.
    /// </summary>
    public static int GetMawangMaxLevel(MawangKey eMWKey)
    {
        int maxLevel = 9;

        ValueKey eValueKey = ValueKey.eNone;
        switch (eMWKey)
        {
            case MawangKey.eMWTest:
                eValueKey = ValueKey.eLilithWake;
                break;
            case MawangKey.eMWTest2:
                eValueKey = ValueKey.eElizabethWake;
                break;
            case MawangKey.eMWTest3:
                eValueKey = ValueKey.eRebeccaWake;
                break;
            case MawangKey.eMWTest4:
                eValueKey = ValueKey.eEmmaWake;
                break;
            case MawangKey.eMWTest5:
                eValueKey = ValueKey.eTaniaWake;
                break;
            case MawangKey.eMWTest6:
                eValueKey = ValueKey.eFloriaWake;
                break;
            case MawangKey.eMWTest7:
                eValueKey = ValueKey.eMarielleWake;
                break;
            case MawangKey.eMWTest9:
                if (CheckChallengeBattleClear(ChallengeBattleKey.ePrimitiveBattle, 2))
                    maxLevel += 5;
                break;
        }

        if (eMWKey == MawangKey.eMWTest8)
        {
            if (CheckChallengeBattleClear(ChallengeBattleKey.eCareMawang, 2) ||
                CheckBuyRebirthStoreItem(ValueKey.eIreaWake))
                maxLevel += 5;
        }
        else
        {
            // Keys with no mapping, eMWTest9 included, reach this check with eValueKey still set
            // to eNone.
            if (CheckBuyRebirthStoreItem(eValueKey))
                maxLevel += (int)BData.GetRebirthStore(eValueKey).fValue;
        }

        return maxLevel;
    }

    /// <summary>
    /// Fixed cap for the beyond level.
    /// </summary>
    public static int GetBeyondMaxLv()
    {
        return 99;
    }

    /// <summary>
    /// Shares nUserBeyondLv + 1 points over four categories in turn, with nCategory counted from 1;
    /// e.g. level 5 gives 6 points: 6 / 4 = 1 each, and the remainder 2 adds one more to categories
    /// 1 and 2. max / 4 is already integer division.
    /// </summary>
    public static int GetBeyondCategoryMax(int nCategory)
    {
        int max = nUserBeyondLv + 1;

        return Mathf.FloorToInt(max / 4) + ((max % 4) > (nCategory - 1) ? 1 : 0);
    }

    /// <summary>
    /// Swaps the room contents (ID, upgrade flag, disuse count, level, exp, upgrade) between the
    /// first two entries while each keeps its own uID, so the two rooms trade places in the
    /// blueprint. Entries after the second are ignored.
    /// </summary>
    public static void ExchangeRoom(List<PlayerAreaData> listAreas)
    {
        // Every value of both areas is read before any write, because writing A first would
        // otherwise lose the values B must receive.
        var pDataA = listAreas[0];
        var eRoomA = listAreas[0].eRoomID;
        var bUpgradeA = listAreas[0].bRoomUpgrade;
        var nDisuseA = listAreas[0].nDisuseTimes;
        var nLevelA = listAreas[0].nLevel;
        var expA = listAreas[0].nNewExp;
        var upgradeA = listAreas[0].nUpgrade;

        var pDataB = listAreas[1];
        var eRoomB = listAreas[1].eRoomID;
        var bUpgradeB = listAreas[1].bRoomUpgrade;
        var nDisuseB = listAreas[1].nDisuseTimes;
        var nLevelB = listAreas[1].nLevel;
        var expB = listAreas[1].nNewExp;
        var upgradeB = listAreas[1].nUpgrade;

        pDataA.eRoomID = eRoomB;
        pDataA.bRoomUpgrade = bUpgradeB;
        pDataA.nDisuseTimes = nDisuseB;
        pDataA.nLevel = nLevelB;
        pDataA.nNewExp = expB;
        pDataA.nUpgrade = upgradeB;

        pDataB.eRoomID = eRoomA;
        pDataB.bRoomUpgrade = bUpgradeA;
        pDataB.nDisuseTimes = nDisuseA;
        pDataB.nLevel = nLevelA;
        pDataB.nNewExp = expA;
        pDataB.nUpgrade = upgradeA;

        // Both areas are stored back under their own uIDs in the blueprint.
        current.dictAreaBlueprint[pDataA.uID] = pDataA;
        current.dictAreaBlueprint[pDataB.uID] = pDataB;
    }

    /// <summary>
    /// Each read draws a new random set of up to five distinct upgrade keys. Keys inactive in BData
    /// are skipped, and Berserk-buff or hero-immune upgrades already owned are left out so they
    /// can't be offered again.
    /// </summary>
    public static List<HeroUpgradeKey> listRandomHeroUpgrade
    {
        get
        {
            var listData = new List<PlayerHeroUpgradeData>(current.dictHeroUpgrade.Values);
            var dictExecutionCount = new Dictionary<HeroUpgradeKey, int>();

            // Counts how many times each upgrade key is already owned.
            for (int i = 0; i < listData.Count; i++)
            {
                if (dictExecutionCount.ContainsKey(listData[i].eKey))
                {
                    dictExecutionCount[listData[i].eKey] += 1;
                }
                else
                {
                    dictExecutionCount.Add(listData[i].eKey, 1);
                }
            }

            float maxWeight = 0f;
            var listUpgrade = new List<HeroUpgradeKey>(BData.dictHeroUpgrade.Keys);
            var dictRandomDB = new Dictionary<HeroUpgradeKey, float>();
            for (int i = 0; i < listUpgrade.Count; i++)
            {
                if (!BData.GetHeroUpgradeData(listUpgrade[i]).bActive)
                    continue;

                if (BData.GetHeroUpgradeData(listUpgrade[i]).eBuffkey == BuffKey.eBerserk && 
                    CheckHeroUpgrade(listUpgrade[i]))
                    continue;

                if (BData.GetHeroUpgradeData(listUpgrade[i]).eInvokeType == BuffInvoke.eHeroImmune &&
                    CheckHeroUpgrade(listUpgrade[i]))
                    continue;

                // The weight falls with each copy owned: never owned gives 1, owned twice gives 1
                // / 3.
                float fWeight = 1f / (1f + (dictExecutionCount.ContainsKey(listUpgrade[i]) ? dictExecutionCount[listUpgrade[i]] : 0));
                dictRandomDB.Add(listUpgrade[i], fWeight);
                maxWeight += fWeight;
            }

            var result = new List<HeroUpgradeKey>();
            for (int i = 0; i < 5; i++)
            {
                // result를 5개가 될때까지 반복한다.
                float fNow = 0f;
                // Roulette pick: the key whose running interval [fNow, fNow + weight) contains
                // fRate is chosen; if fRate falls in no interval, this pass adds nothing.
                float fRate = GetRandom(0f, maxWeight);

                var keys = new List<HeroUpgradeKey>(dictRandomDB.Keys);
                for (int k = 0; k < keys.Count; k++)
                {
                    if (fNow <= fRate && fRate < fNow + dictRandomDB[keys[k]])
                    {
                        result.Add(keys[k]);
                        // Removing the chosen key and its weight keeps the remaining intervals
                        // contiguous and prevents duplicates in the result.
                        maxWeight -= dictRandomDB[keys[k]];
                        dictRandomDB.Remove(keys[k]);
                        break;
                    }

                    fNow += dictRandomDB[keys[k]];
                }

                // Stops early when every candidate has been drawn, so fewer than five candidates
                // give a shorter list.
                if (dictRandomDB.Count == 0)
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// Reads the card count from dictHeroUpgradeCardCnt, 0 when the key is absent.
    /// </summary>
    public static int GetHeroUpgradeCount(HeroUpgradeKey eKey)
    {
        if (dictHeroUpgradeCardCnt.ContainsKey(eKey))
            return dictHeroUpgradeCardCnt[eKey];
        else
            return 0;
    }

    /// <summary>
    /// Linear scan over owned upgrades; true if any entry carries the key.
    /// </summary>
    public static bool CheckHeroUpgrade(HeroUpgradeKey eKey)
    {
        List<PlayerHeroUpgradeData> listData = new List<PlayerHeroUpgradeData>(current.dictHeroUpgrade.Values);
        for (int i = 0; i < listData.Count; i++)
        {
            if (listData[i].eKey == eKey)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Records a new upgrade entry, with its uID taken from AddLong on the eHeroUpgradeUID counter
    /// and its start day from nRefDay, and then applies the card's immediate effect. It returns 0
    /// when the dungeon is untouched, 1 after shrines are installed, and 2 after rooms or monsters
    /// are removed.
    /// </summary>
    public static int AddHeroUpgrade(HeroUpgradeKey eKey)
    {
        int nResult = 0;

        if (current.dictHeroUpgrade == null)
            current.dictHeroUpgrade = new Dictionary<long, PlayerHeroUpgradeData>();

        PlayerHeroUpgradeData data = new PlayerHeroUpgradeData();
        data.uID = GC.AddLong(ValueKey.eHeroUpgradeUID, 1);
        data.eKey = eKey;
        data.nStartDay = GC.nRefDay;

        current.dictHeroUpgrade.Add(data.uID, data);
        // The random seed is set from the key before any of the random choices made by the effects
        // below.
        GC.SetRandomSeed(RandomKey.eSetHeroUpgradeCard, (int)eKey);


        switch (eKey)
        {
            // Halves the reference amounts nRefGold and uRefSoul rather than the current ones.
            case HeroUpgradeKey.eHUHalfSoulGold:
                nGold    = (int)((float)nRefGold     * 0.5f);
                uSoul    = (int)((float)uRefSoul     * 0.5f);
                break;

            case HeroUpgradeKey.eHURemoveSoulGold:
                nGold       = 0;
                uSoul       = 0;
                break;

            // Shrines go into empty (eNone) areas first; listReserveUID holds every non-entrance
            // area as the fallback.
            case HeroUpgradeKey.eHUInstallShrine:
                var listData = new List<CALMENO.PlayerAreaData>(current.dictAreaBlueprint.Values);
                List<long> listIgnoreUID = new List<long>();
                List<long> listReserveUID = new List<long>();

                for (int i = 0; i < listData.Count; i++)
                {
                    if (listData[i].eRoomID == RoomKey.eNone)
                        listIgnoreUID.Add(listData[i].uID);

                    if (listData[i].eRoomID != RoomKey.eEntrance)
                        listReserveUID.Add(listData[i].uID);
                }

                // With no empty area left, shrines may replace rooms in any area except the
                // entrance.
                if (listIgnoreUID.Count == 0)
                    listIgnoreUID = listReserveUID;

                // Places fValue shrines, each of a random type from BData.listUnlockShrine.
                // Targets are drawn with replacement, so one area can be picked more than once.
                for (int i = 0; i < (int)BData.GetHeroUpgradeData(HeroUpgradeKey.eHUInstallShrine).fValue; i++)
                {
                    var uTarget = listIgnoreUID[GetRandom(0, listIgnoreUID.Count)];
                    var eShrine = BData.listUnlockShrine[GetRandom(0, BData.listUnlockShrine.Count)].eRoomKey;

                    CreateNewPlayerRoom(uTarget, GetNewPlayerRoom(eShrine));
                }
                nResult = 1;
                break;

            // Only built rooms count as candidates; empty areas, the entrance and shrines are
            // skipped.
            case HeroUpgradeKey.eHURemoveRoom:
                listData = new List<PlayerAreaData>(current.dictAreaBlueprint.Values);
                listIgnoreUID = new List<long>();
                for (int i = 0; i < listData.Count; i++)
                {
                    if (listData[i].eRoomID == RoomKey.eNone)
                        continue;

                    if (listData[i].eRoomID == RoomKey.eEntrance)
                        continue;

                    if (BData.GetRoom(listData[i].eRoomID).eRoomType == RoomType.eShrine)
                    {
                        continue;
                    }

                    listIgnoreUID.Add(listData[i].uID);
                }

                // The number of removals is drawn from GetRandom(1, fValue + 1).
                var roomTimes = GetRandom(1, (int)BData.GetHeroUpgradeData(HeroUpgradeKey.eHURemoveRoom).fValue + 1);

                for (int i = 0; i < roomTimes; i++)
                {
                    if (listIgnoreUID.Count == 0)
                        break;

                    var uTarget = listIgnoreUID[GetRandom(0, listIgnoreUID.Count)];
                    RemovePlayerArea(uTarget);
                    // Each removed area leaves the candidate list, so no area is picked twice and
                    // the loop ends early when candidates run out.
                    listIgnoreUID.Remove(uTarget);
                }

                nResult = 2;

                // 화면에 보이고 있는 것 새로고침하기
                if (pageDefence.obj != null)
                    pageDefence.obj.RefreshDungeon(false);

                break;

            // Removes a random count of owned monsters the same way, without picking any twice,
            // then refreshes the monster batch view when the defence page exists.
            case HeroUpgradeKey.eHURemoveMonster:
                var listMD = GetPlayerMonsterList(true);
                var monsterTimes = GetRandom(1, (int)BData.GetHeroUpgradeData(HeroUpgradeKey.eHURemoveMonster).fValue + 1);
                for (int i = 0; i < monsterTimes; i++)
                {
                    if (listMD.Count == 0)
                        break;

                    var mdTarget = listMD[GetRandom(0, listMD.Count)];
                    RemovePlayerMonster(mdTarget.uID);
                    listMD.Remove(mdTarget);
                }
                
                nResult = 2;
                if (pageDefence.obj != null)
                    pageDefence.obj.RefreshBatchMonster();
                break;
        }

        return nResult;
    }

    /// <summary>
    /// The three succession factors are summed before one truncation, e.g. 0.6 each gives 1.8 and
    /// then 1. The reward count at index 2 is added after a difficulty-2 clear of eBreakIllusion.
    /// </summary>
    public static int nMaxSuccessionMon
    {
        get
        {
            return (int)(GetRebirthStoreFactor(ValueKey.eSuccessionMon) +
                   GetRebirthStoreFactor(ValueKey.eSuccessionMon2) + 
                   GetRebirthStoreFactor(ValueKey.eSuccessionMon3)) + 
                  (CheckChallengeBattleClear(ChallengeBattleKey.eBreakIllusion, 2) ? 
                    BData.GetChallengeBattle(ChallengeBattleKey.eBreakIllusion).listRewardCnt[2] : 0);
        }
    }

    /// <summary>
    /// Same rule as nMaxSuccessionMon, using the room factors and the eEarthquake clear at
    /// difficulty 2.
    /// </summary>
    public static int nMaxSuccessionRoom
    {
        get
        {
            return (int)(GetRebirthStoreFactor(ValueKey.eSuccessionRoom) +
                   GetRebirthStoreFactor(ValueKey.eSuccessionRoom2) +
                   GetRebirthStoreFactor(ValueKey.eSuccessionRoom3)) + 
                  (CheckChallengeBattleClear(ChallengeBattleKey.eEarthquake, 2) ? 
                  BData.GetChallengeBattle(ChallengeBattleKey.eEarthquake).listRewardCnt[2] : 0);
        }
    }

    /// <summary>
    /// Unlike the succession limits, each factor is truncated separately. The eChoiceAB reward at
    /// index 1 needs a difficulty-1 clear; the room container uses index 2 and difficulty 2.
    /// </summary>
    public static int nMaxMonsterContainer => (int)GetRebirthStoreFactor(ValueKey.eMonsterContainer) + (int)GetRebirthStoreFactor(ValueKey.eMonsterContainer2) + 
                                              (CheckChallengeBattleClear(ChallengeBattleKey.eChoiceAB, 1) ? 
                                               BData.GetChallengeBattle(ChallengeBattleKey.eChoiceAB).listRewardCnt[1] : 0);
    
    public static int nMaxRoomContainer => (int)GetRebirthStoreFactor(ValueKey.eRoomContainer) + (int)GetRebirthStoreFactor(ValueKey.eRoomContainer2) +
                                              (CheckChallengeBattleClear(ChallengeBattleKey.eChoiceAB, 2) ? 
                                               BData.GetChallengeBattle(ChallengeBattleKey.eChoiceAB).listRewardCnt[2] : 0);

    /// <summary>
    /// Each ban limit is its rebirth store factor truncated to an int.
    /// </summary>
    public static int nMaxBanMonster => (int)GetRebirthStoreFactor(ValueKey.eMonsterBan);
    public static int nMaxBanRelic => (int)GetRebirthStoreFactor(ValueKey.eRelicBan);
    public static int nMaxBanRoom => (int)GetRebirthStoreFactor(ValueKey.eRoomBan);
    public static int nMaxBanEvent => (int)GetRebirthStoreFactor(ValueKey.eEventBan);
    public static int nMaxBanSkill => (int)GetRebirthStoreFactor(ValueKey.eSkillBan);

    /// <summary>
    /// Creates listQuestFail on demand, so a save without it reads as no failed quests.
    /// </summary>
    public static bool CheckQuestFail(CALMENO.QuestType eKey)
    {
        if (current.listQuestFail == null)
            current.listQuestFail = new List<QuestType>();

        return current.listQuestFail.Contains(eKey);
    }

    /// <summary>
    /// False for quests missing from BData; otherwise true only when the current difficulty reaches
    /// the quest's nDifficult and the quest is not marked failed.
    /// </summary>
    public static bool PossibleQuest(QuestType eKey)
    {
        if (!BData.dictQuest.ContainsKey(eKey))
            return false;

        if (nDifficult >= BData.GetQuest(eKey).nDifficult &&
                 !GC.CheckQuestFail(eKey))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds the quest at most once.
    /// </summary>
    public static void SetQuestFail(CALMENO.QuestType eKey)
    {
        if (!current.listQuestFail.Contains(eKey))
            current.listQuestFail.Add(eKey);
    }

    /// <summary>
    /// True only for a non-eNone skin whose owning unit index equals sUnitID, and only when that
    /// unit is a mawang.
    /// </summary>
    public static bool IsSkinMatch(UnitSkinKey eSkinKey, short sUnitID)
    {
        if (eSkinKey == UnitSkinKey.eNone)
            return false;

        if (BData.GetUnit(sUnitID).eUnitType != UnitType.eMawang)   // 마왕이 아닌 유닛이면 false
            return false;

        var sSkinOwner = BData.GetUnitSkinData(eSkinKey).sUnitIdx;

        if (sSkinOwner == sUnitID)
            return true;

        return false;
    }

    /// <summary>
    /// Resolves the mawang to its monster ID and applies the same rule.
    /// </summary>
    public static bool IsSkinMatch(UnitSkinKey eSkinKey, MawangKey eKey)
    {
        return IsSkinMatch(eSkinKey, BData.GetMawang(eKey).sMonID);
    }

    /// <summary>
    /// Needs exactly two entries. An entry with uID 0 stands for the current mawang
    /// (current.dataMW). The pair is rejected when both resolve to the same object or either
    /// resolves to null.
    /// </summary>
    public static bool CheckComposeMaterial(List<CALMENO.PlayerMonsterData> listMaterial)
    {
        if (listMaterial.Count != 2)
            return false;

        var monA = (listMaterial[0].uID == 0 ? current.dataMW : listMaterial[0]);
        var monB = (listMaterial[1].uID == 0 ? current.dataMW : listMaterial[1]);

        if (monA == monB)
            return false;

        if (monA == null || monB == null)
            return false;

        return true;
    }

    /// <summary>
    /// Sums sale prices for the monsters that exist, skipping unknown uIDs, and removes each one
    /// through RemovePlayerMonster with false. The total is added to nGold once at the end and also
    /// returned.
    /// </summary>
    public static int MonsterSale(List<long> listUID)
    {
        if (listUID.Count == 0)
            return 0;

        int nResult = 0;

        for(int i = 0; i < listUID.Count; i++)
        {
            var pData = GetPlayerMonster(listUID[i]);
            if (pData == null)
                continue;

            nResult += GetMonsterSalePrice(pData);
            RemovePlayerMonster(pData.uID, false);
        }

        nGold += nResult;
        return nResult;
    }

    /// <summary>
    /// Each monster with equipment adds the price of its first listNewEquipment entry, and that
    /// list is then emptied. Null entries and monsters without equipment add nothing, and the total
    /// goes to nGold.
    /// </summary>
    public static int EquipmentSale(List<CALMENO.PlayerMonsterData> listUID)
    {
        if (listUID.Count == 0)
            return 0;

        int nResult = 0;

        for (int i = 0; i < listUID.Count; i++)
        {
            var pData = listUID[i];
            if (pData == null)
                continue;

            if (pData.listNewEquipment.Count == 0)
                continue;

            nResult += GetEquipmentSalePrice(pData.listNewEquipment[0]);
            pData.listNewEquipment.Clear();
        }

        nGold += nResult;
        return nResult;
    }

    /// <summary>
    /// (grade + 1) × 5 plus a tenth of the level, rounded; e.g. grade 2 and level 13 give 15 + 1.3
    /// = 16.3, so 16.
    /// </summary>
    public static int GetMonsterSalePrice(PlayerMonsterData data)
    {
        if (data == null)
            return 0;

        return Mathf.RoundToInt((data.byGrade + 1) * 5 + ((int)data.nLevel * 0.1f));
    }

    /// <summary>
    /// Grade comes from the BData equipment entry and each skill adds 0.1; e.g. grade 0 with 3
    /// skills gives 5.3, so 5.
    /// </summary>
    public static int GetEquipmentSalePrice(PlayerEquipmentData data)
    {
        if (data == null)
            return 0;

        return Mathf.RoundToInt((BData.GetEquipment(data.sID).byGrade + 1) * 5 + (data.listSkill.Count * 0.1f));
    }

    /// <summary>
    /// Returns null when the challenge has no player record.
    /// </summary>
    public static PlayerChallengeBattle GetPlayerChallengeBattle(ChallengeBattleKey eKey)
    {
        if (current.dictChallenge.ContainsKey(eKey))
            return current.dictChallenge[eKey];

        return null;
    }

    /// <summary>
    /// Value put into the clear text ([V1]) by GetChallengeBattleDesc; difficulties above 3 or
    /// below 0 use 500.
    /// </summary>
    public static int GetChallengeBattleClear(int nDiff)
    {
        switch(nDiff)
        {
            case 0:
                return 120;
            case 1:
                return 240;
            case 2:
                return 360;
            case 3:
                return 500;
            default:
                return 500;
        }
    }

    /// <summary>
    /// Exp multiplier per difficulty, shown in the description as a percentage such as 125%;
    /// unknown difficulties fall back to 1.25.
    /// </summary>
    public static float GetChallengeBattleExpBonus(int nDiff)
    {
        switch (nDiff)
        {
            case 0:
                return 1.25f;
            case 1:
                return 1.5f;
            case 2:
                return 2f;
            case 3:
                return 3f;
            default:
                return 1.25f;
        }
    }

    /// <summary>
    /// Builds up to three orange-headed sections (restriction, clear condition, reward) in that
    /// order, adding a blank line after the text so far whenever it is non-empty. The reward
    /// section also needs nDiff above -1, so passing -1 hides it.
    /// </summary>
    public static string GetChallengeBattleDesc(ChallengeBattleKey eKey, int nDiff, bool bViewRestric, bool bViewClear, bool bViewReward)
    {
        var data = BData.GetChallengeBattle(eKey);
        string strResult = string.Empty;
        if (bViewRestric)
            strResult += "<color=orange>" + BData.GetStrings("UI0345") + "</color>\n" + data.strDesc;

        if (strResult.Length > 0)
            strResult += "\n\n";

        if (bViewClear)
            strResult += "<color=orange>" + BData.GetStrings("UI0346") + "</color>\n" + BData.GetStrings("UI0358").Replace("[V1]", GetChallengeBattleClear(nDiff).ToString("N0"));

        if (strResult.Length > 0)
            strResult += "\n\n";

        if (bViewReward && nDiff > -1)
            strResult += "<color=orange>" + BData.GetStrings("UI0362") + "</color>\n" + BData.GetStrings("UI0059") + " x" + GetChallengeBattleExpBonus(nDiff).ToString("P0") + "\n" + GetChallengeBattleRewardDesc(data, nDiff);

        return strResult;
    }
}
