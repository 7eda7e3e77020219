/*
 * Each test drives a step that opens only after another step finishes, then checks
 * GC.eDungeonUIType and UIMgr.listPage to see which screen came up. Most tests begin in NewRun,
 * which starts a run, swaps its start offers for the single offer given and selects it. From there
 * a test goes to a node with Game.TakeNode or DealerTests.Buy. The encyclopedia test starts from
 * Game.Boot instead, because it works on the title. Several tests end by checking that Loop.log
 * holds no exception.
 */
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using EngineStandIn;
using UnityEngine;
using Xunit;

/// <summary>The run's parts that wait for another to start them: succession after a monster offer,
/// the tutorial button, the sale lists' pages and sorting, equipment change, a torture's result
/// before a battle, culture cards, the encyclopedia's texts and the dungeon's room count.</summary>
public class JoinTests
{
    // A new run past the start offer eKey.
    static void NewRun(EventKey eKey)
    {
        Game.NewRun();
        // With only one offer on screen, the tap on listEventItem always selects the requested
        // offer and never one of the randomly drawn ones.
        pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(eKey) });
        Game.Play("tap listEventItem", "call EventDistItem.OnSelect", "wait 6");
    }

    static void AddMonsters(int nCount)
    {
        // The monsters are only counted and sorted, so their kind does not matter.
        for (int i = 0; i < nCount; i++) GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomMonster));
    }

    [Fact]
    public void CarriedMonstersArriveAfterAMonsterOffer()
    {
        Game.NewRun();
        // A monster kept for succession on the title.
        PlayerMonsterData carried = GC.GetNewPlayerMonsterData(GC.sRandomMonster);
        // The monster goes straight into dictSaveMonster, in place of being picked on the title's
        // succession page.
        GC.current.dictSaveMonster.Add(carried, 1);
        pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(EventKey.eStartOption2) });
        // The offer's monster placement is saved and confirmed before the test looks for the
        // succession popup.
        Game.Play("tap listEventItem", "call EventDistItem.OnSelect", "wait 3", "call pageDefence.SaveMonsterBatch", "call PopupMsg.OnYes", "wait 6");
        Assert.Contains(UIMgr.listPage, p => p is PopupSuccession);
        Game.Play("call PopupSuccession.OnConfirm", "wait 1");
        // After the confirm, the carried monster must be in dictMonster and dictSaveMonster must
        // be empty.
        Assert.Contains(carried, GC.current.dictMonster.Values);
        Assert.Empty(GC.current.dictSaveMonster);
    }

    [Fact]
    public void TheTutorialButtonShowsTheOpenScreensTutorial()
    {
        // Game.ToBattle leaves the battle screen up, so the tutorial the button opens must carry
        // that screen's title.
        Game.ToBattle();
        Game.Play("call pageDefence.ClickTutorialButton");
        Assert.Equal("Battle", pageDefence.obj.textTitle.text);
    }

    [Fact]
    public void TheMonsterSaleListPagesAndSorts()
    {
        NewRun(EventKey.eStartOption1);
        Game.TakeNode(TaskKey.eDealer);
        AddMonsters(3);
        DealerTests.Buy("Sell Monsters");
        // Five cards show on the first page even though there are more monsters, so the list pages
        // at five.
        Assert.Equal(5, pageDefence.obj.listMonsterSaleItem.Count(c => c.gameObject.activeSelf));
        // The last monster gets level 9, so a level sort has to bring it to the front of the first
        // page.
        GC.GetPlayerMonsterList(true).Last().nLevel = 9;
        Game.Play("tap mgrSortMonsterSale/cDropBoxSort", "call CustomDropbox.OpenOptions");
        // The dropdown option is found by its SortType value, not by its label.
        Game.Live<DropBoxItem>().First(d => d.data != null && d.data.obj.Equals(SortMgr.SortType.eLv)).OnClick();
        Assert.Equal(9, (int)pageDefence.obj.listMonsterSaleItem.First(c => c.gameObject.activeSelf).itemCard.dataPlayerMonster.nLevel);

        Game.Play("tap mgrPageMonsterSale/imgRight", "call PageMgr.MovePage 1");
        // The second page shows the remaining monsters; for example, eight monsters leave three
        // cards here.
        Assert.Equal(GC.current.dictMonster.Count - 5, pageDefence.obj.listMonsterSaleItem.Count(c => c.gameObject.activeSelf));
    }

    [Fact]
    public void EquipmentChangeSwapsTwoMonstersEquipment()
    {
        NewRun(EventKey.eStartOption1);
        Game.TakeNode(TaskKey.eEquipmentDealer);
        List<PlayerMonsterData> listMonster = GC.GetPlayerMonsterList(true);
        // Each of the first two monsters gets one new equipment, so a swap shows up in both lists.
        PlayerEquipmentData equip1 = GC.CreateNewPlayerEquipment(), equip2 = GC.CreateNewPlayerEquipment();
        listMonster[0].listNewEquipment.Add(equip1);
        listMonster[1].listNewEquipment.Add(equip2);
        // The price is read before buying, so the test can check that exactly that amount is
        // taken.
        long uGold = GC.nGold - GC.GetStorePrice(ActionStoreKey.eEquipChange);
        DealerTests.Buy("Equipment Change");
        Assert.Equal(uGold, GC.nGold);
        // Two cards are tapped, one from the list and one from its clones, and after both the
        // change-select panel must be active.
        Game.Play("tap listEquipChangeList", "call ScrollItemCard.OnClick", "tap listEquipChangeList(Clone)", "call ScrollItemCard.OnClick");
        Assert.True(pageDefence.obj.goEquipChangeSelect.activeSelf);
        Game.Play("call pageDefence.OnEquipmentChange", "wait 6");
        Assert.Equal(new[] { equip2 }, listMonster[0].listNewEquipment);
        Assert.Equal(new[] { equip1 }, listMonster[1].listNewEquipment);
        // After the change the screen is back on the dealer, with no card left showing.
        Assert.Equal(UIActionType.eActionDealer, GC.eDungeonUIType);
        Assert.DoesNotContain(pageDefence.obj.listShowCard, c => c.gameObject.activeSelf);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void ATortureResultIsSeenBeforeTheBattle()
    {
        NewRun(EventKey.eStartOption1);
        // A prison is built on the first empty area, and RefreshDungeon redraws the dungeon with
        // it.
        GC.CreateNewPlayerRoom(GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID == RoomKey.eNone).uID, GC.GetNewPlayerRoom(RoomKey.ePrison));
        pageDefence.obj.RefreshDungeon();
        // The first hero unit in BData.dictUnit becomes the prisoner.
        GC.CreateNewPlayerPrisoner(BData.dictUnit.Values.First(u => u.eUnitType == UnitType.eHero).sID);
        // The torture uses the first prisoner and the first monster by UID, and its nEndDay is set
        // one past GC.nRefDay.
        GC.CreateNewPlayerTorture(new PlayerTortureData { uPrisonerID = GC.GetPlayerPrisonerListByUID()[0], eTortureKey = TortureToolKey.eTickle,
            uTortureMonsterID = GC.GetPlayerMonsterListByUID()[0], nEndDay = GC.nRefDay + 1 });
        Game.TakeNode(TaskKey.eGeneralBattle);
        // Taking the battle node must show the torture popup first, while the battle screen is not
        // yet up.
        Assert.Contains(UIMgr.listPage, p => p is PopupTorture);
        Assert.NotEqual(UIActionType.eBattle, GC.eDungeonUIType);
        Game.Play("call PopupTorture.Confirm", "wait 3");
        Assert.Empty(UIMgr.listPage);
        Assert.Equal(UIActionType.eBattle, GC.eDungeonUIType);
    }

    [Fact]
    public void AnEggHatchesIntoTheCultureCardPicked()
    {
        NewRun(EventKey.eStartOption1);
        Game.TakeNode(TaskKey.eMonsterDealer);
        DealerTests.Buy("Monster Egg");
        Game.Play("tap CardItem(Clone)", "call ScrollItemCard.OnClick", "call pageDefence.OnCardSelectSave", "wait 1");
        ScrollItemCard[] aryCard = Game.Live<ScrollItemCard>().Where(c => c.eCardCmd == CardCmd.eCulture).ToArray();
        // The egg offers three culture cards.
        Assert.Equal(3, aryCard.Length);
        // The second card is tapped, and the monster hatched must be the one aryCard[1] holds.
        Game.Play("tap CardItem(Clone) 2", "call ScrollItemCard.OnClick", "call pageDefence.OnCardSelectSave", "wait 1");
        Assert.Contains(aryCard[1].dataPlayerMonster, GC.current.dictMonster.Values);
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
    }

    [Fact]
    public void TheEncyclopediaShowsRelicAndRoomTextsWithTheirValues()
    {
        Game.Boot();
        // Both items are logged before the encyclopedia is opened.
        GC.AddItemLog(ItemType.eRelic, RelicKey.eWetPurse);
        GC.AddItemLog(ItemType.eRoom, RoomKey.eArena);
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OpenDic", "call PopupDic.ShowTab 2");
        Game.Live<DicItem>().First(d => d.relicData?.eKey == RelicKey.eWetPurse).OnClick();
        // The description is shown with its value filled in, here 10 %.
        Assert.Equal("Gold gained is 10 % more.", PopupDic.obj.textDetailDesc.text);
        Game.Play("call PopupDic.ShowTab 3");
        Game.Live<DicItem>().First(d => d.roomData?.eRoomKey == RoomKey.eArena).OnClick();
        Assert.Equal("Monsters here gain 2 attack.", PopupDic.obj.textDetailDesc.text);
    }

    [Fact]
    public void TheDungeonSummaryCountsOnlyBuiltRooms()
    {
        Game.ToTree();
        Game.Play("call pageDefence.CallDungeonInfo", "wait 1");
        // After Game.ToTree the count must read 1, so areas with no room built are not counted.
        Assert.Contains("PopupDungeonInfo/textRoom: \"Room : 1\"", Player.Show());
    }
}
