/*
 * Each test boots the game or loads the tables, drives one object through a short scenario and
 * checks one result. NewCard and ToTitle are the two entry points: the first gives a bare item
 * card, the second reaches the title menu under a fixed random seed. The two tests that add to a
 * static list or edit table rows undo that in a finally block, so later tests see the data as
 * loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CALMENO;
using UnityEngine;
using Xunit;

/// <summary>Small slips in paging, a tooltip, an animation, bans, room bonuses, beyond stats, the quest upload and a purchase: each test fails when its fault is back.</summary>
public class SlipTests
{
    static ScrollItemCard NewCard()
    {
        // Booting and loading the tables come first. The card is then built from the CardItem
        // prefab and its ScrollItemCard component is returned, with no Init call made yet.
        Game.Boot();
        BData.LoadData();
        return Object.Instantiate(ResourceMgr.GetEtcPrefab("CardItem")).GetComponent<ScrollItemCard>();
    }

    static void ToTitle()
    {
        Game.Boot();
        // The fixed seed makes every random draw during boot and the title script repeat from run
        // to run. The script waits, taps once and waits again to reach the main menu.
        Random.InitState(7);
        Game.Play("wait 4", "tap", "wait 3");
    }

    [Fact]
    public void PagingCountsAPartialLastPage()
    {
        Game.Boot();
        var page = Object.Instantiate(Resources.Load<GameObject>("PageMgr")).GetComponent<PageMgr>();
        // Twelve items show as 1/3, and the last page holds items 10 and 11. Together these fix
        // the page size at five: pages 0–4, 5–9 and 10–11, so the two-item remainder still counts
        // as a page.
        page.Init(12);
        Assert.Equal("1/3", page.textPage.text);
        // MovePage(5) has to land on the last page, 3/3, and not past it.
        page.MovePage(5);
        Assert.Equal("3/3", page.textPage.text);
        // Paging returns only the slice for the current page, here the two trailing items.
        Assert.Equal(new List<long> { 10, 11 }, page.Paging(Enumerable.Range(0, 12).Select(i => (long)i).ToList()));
    }

    [Fact]
    public void EquipmentTooltipListsEachSkillOnceInBothLayouts()
    {
        var card = NewCard();
        var data = new EquipmentData { sID = 7, strName = "Flame Blade", listSkill = new List<SkillKey> { SkillKey.eValor, SkillKey.eRush } };
        // The tooltip joins "SkillKey", the key name and a comma for each skill, so two skills
        // give exactly two entries.
        card.InitEquipmentCardForDic(data);
        Assert.Equal("SkillKeyeValor,SkillKeyeRush,", card.strTooltip);
        // With goNewStat cleared, the same data goes through the other layout, and the tooltip
        // must come out identical to the first result.
        card.goNewStat = null;
        card.InitEquipmentCardForDic(data);
        Assert.Equal("SkillKeyeValor,SkillKeyeRush,", card.strTooltip);
    }

    [Fact]
    public void ClickAnimationEndsOnTheClickedSize()
    {
        var card = NewCard();
        card.ResetCard();
        var ani = card.ClickAni(true);
        // The enumerator is stepped by hand, one MoveNext per frame. The 100-step bound turns an
        // endless animation into a failed assertion instead of a hung run.
        int nFrames = 0;
        while (ani.MoveNext()) Assert.True(++nFrames < 100, "the click animation never ends");
        // After ResetCard and a click animation, the final x scale must be 1.1, compared to four
        // decimal places.
        Assert.Equal(1.1f, card.rtTransform.localScale.x, 4);
    }

    [Fact]
    public void ABannedSkillThatIsLearnableAndUnlockedLeavesThePossibleSkills()
    {
        BData.LoadData();
        // A new SaveData starts with an empty unlock list, so the first learnable skill becomes
        // possible only through the unlock below.
        GC.current = new SaveData();
        SkillKey eKey = BData.listLearableSkill[0];
        GC.current.listUnlockSkill.Add(eKey);
        // Single also checks that the key is not listed twice.
        Assert.Single(GC.listPossibleSkill, k => k == eKey);
        GC.listAbsentSkill.Add(eKey);
        // listAbsentSkill is read through the type and outlives this test, so the finally removes
        // the key whether or not the assertion passes.
        try { Assert.DoesNotContain(eKey, GC.listPossibleSkill); }
        finally { GC.listAbsentSkill.Remove(eKey); }
    }

    [Fact]
    public void RoomCountBonusesReadThisRefreshsRooms()
    {
        BData.LoadData();
        GC.current = new SaveData();
        GC.current.dataMW = GC.GetNewPlayerMonsterData(1001);
        GC.current.dictRelic[RelicKey.eBluePrint] = 1;
        // This first refresh, with the relic but no rooms, gives the baseline fDef.
        GC.RefreshGlobalBonus();
        float fDef = GC.fMWBonusDef;
        // Blueprint 1 gets a room, and the second refresh must count it: GetRoomCount()[2] becomes
        // 1 and the bonus becomes fDef times one plus fValue01. For example, with fValue01 at 0.1
        // a baseline of 1.0 becomes 1.1.
        GC.current.dictAreaBlueprint[1] = new PlayerAreaData { uID = 1, eRoomID = RoomKey.eFlameBlossom };
        GC.RefreshGlobalBonus();
        Assert.Equal(1, GC.GetRoomCount()[2]);
        // Blue Print adds its rate per trap room.
        Assert.Equal(fDef * (1f + BData.GetRelic(RelicKey.eBluePrint).fValue01), GC.fMWBonusDef, 4);
    }

    [Fact]
    public void UnlockBanPagesCountEachUnitRoomAndEquipmentOnce()
    {
        ToTitle();
        // A recipe unit, room and equipment that are also event ones, beside a legal one each.
        BData.GetUnit(201).bEvent = true;
        BData.GetRoom(RoomKey.eSpecialOperation).bEvent = true;
        BData.GetEquipment(10).sOriginMonID = 20001;
        // Each unlock list holds one entry altered above alongside one untouched entry.
        GC.current.listUnlockUnit = new List<short> { 201, 1 };
        GC.current.listUnlockRoom = new List<RoomKey> { RoomKey.eSpecialOperation, RoomKey.eFlameBlossom };
        GC.current.listUnlockEquip = new List<short> { 10, 1 };
        // The rows are edited in the shared tables, so the finally reloads them with LoadData for
        // the tests that follow.
        try
        {
            pageTitle.obj.InitState();
            // Single fails unless the title holds exactly one StateManager, inactive ones
            // included.
            var state = pageTitle.obj.GetComponentsInChildren<StateManager>(true).Single();
            Assert.True(state.isContains(pageTitle.State.eUnlockMonsterBan));
            Assert.True(state.isContains(pageTitle.State.eUnlockRoomBan));
            Assert.True(state.isContains(pageTitle.State.eUnlockEquipmentBan));
        }
        finally { BData.LoadData(); }
    }

    [Fact]
    public void BeyondStatsStayUnderTheCategoryCapBeforeARefresh()
    {
        ToTitle();
        // GetBeyondCategoryMax(1) is the cap. The results of the three AddBeyondStat requests in
        // that category must add up to exactly the cap, with no refresh between the requests.
        int nCap = GC.GetBeyondCategoryMax(1);
        int nTotal = new[] { BeyondTSKey.eTSAddDmgCharm, BeyondTSKey.eTSCharmOnDamaged, BeyondTSKey.eTSVampDealDmg }
            .Sum(k => pageTitle.obj.AddBeyondStat(k, 1, 1));
        Assert.Equal(nCap, nTotal);
    }

    [Fact]
    public void QuestUploadIsNotMarkedDoneWhenNotLoggedIn()
    {
        ToTitle();
        GPGSMgr.isLogin = false;
        // With isLogin false, the upload call must leave bUploadQuest unset. That field is
        // private, so it is read by reflection.
        pageTitle.obj.CallUploadQuest();
        var flag = typeof(pageTitle).GetField("bUploadQuest", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.False((bool)flag.GetValue(pageTitle.obj));
    }

    [Fact]
    public void PrisonerPurchaseChargesOnlyForThePrisonersThatFit()
    {
        ToTitle();
        // The command script walks the title wizard into a normal battle and on into the dungeon.
        Game.Play("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle",
            "call pageTitle.OnNext", "call pageTitle.OnNext", "wait 1", "call pageTitle.OnNext", "wait 4");
        int nHave = GC.GetPlayerPrisonerList(false).Count;
        // nRate is eBuyPrisonerByEvent plus one. The prisoner cap is set two above the prisoners
        // held, so only two of the five offered fit.
        int nRate = GC.GetInt(ValueKey.eBuyPrisonerByEvent) + 1;
        GC.nDungeonPrisoner = nHave + 2;
        GC.nGold = 1000;
        // The price of 100 covers all five, so the charge is prorated as nRate × 100 × 2 / 5 in
        // integer order. For example, nRate 1 gives 200 / 5 = 40 and leaves 960 gold.
        pageDefence.obj.CalcActionEvent(new[] { "eBuyPrisoner5,100" });
        Assert.Equal(nHave + 2, GC.GetPlayerPrisonerList(false).Count);
        Assert.Equal(1000 - nRate * 100 * 2 / 5, GC.nGold);
        // The cap is already full, so the ten-prisoner offer fits none and the gold stays the
        // same.
        GC.nDungeonPrisoner = nHave + 2;
        pageDefence.obj.CalcActionEvent(new[] { "eBuyPrisoner10,100" });
        Assert.Equal(1000 - nRate * 100 * 2 / 5, GC.nGold);
    }
}
