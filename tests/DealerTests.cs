/*
 * Plays the dealer nodes: the monster and room stores, selling monsters and equipment, and the
 * dark dealer's corruption and sacrifice. Each test reaches its node with Game.ToNode, buys
 * through the shared Buy helper or scripted steps, and checks gold, counts, quest failures and the
 * UI mode that follows. Several tests also check that a purchase the gold cannot cover changes
 * nothing and leaves the player at the dealer.
 */
using System.Linq;
using CALMENO;
using EngineStandIn;
using UnityEngine;
using Xunit;

/// <summary>The dealers' jobs: the action store, selling, the dark dealer and torture, played as the Player plays them.</summary>
public class DealerTests
{
    internal static void Buy(string strName)
    {
        // Only cards active in the hierarchy with the exact name are matched; First throws when
        // none is found, and OnStoreBuy then makes the purchase.
        pageDefence.obj.listStoreCard.First(c => c.gameObject.activeInHierarchy && c.txtName.text == strName).OnClick();
        Game.Play("call pageDefence.OnStoreBuy", "wait 1");
    }

    [Fact]
    public void AnEggBoughtAtTheMonsterDealerIsPaidRaisedAndTheStoreReturns()
    {
        Game.ToNode(TaskKey.eMonsterDealer);
        Assert.Equal(UIActionType.eActionDealer, GC.eDungeonUIType);
        // The top bar shows the node's day, as the dungeon info does.
        Assert.Equal("D+" + GC.nDay, pageDefence.obj.textDay.text);
        long uGold = GC.nGold;
        int nMonster = GC.current.dictMonster.Count;
        // Buys the first store card, the egg, for 50 gold.
        Game.Play("tap listStoreCard", "call ScrollItemCard.OnClick", "call pageDefence.OnStoreBuy", "wait 1");
        Assert.Equal(uGold - 50, GC.nGold);
        // The egg, then the monster it hatches.
        Game.Play("tap CardItem(Clone)", "call ScrollItemCard.OnClick", "call pageDefence.OnCardSelectSave", "wait 1",
            "tap CardItem(Clone)", "call ScrollItemCard.OnClick", "call pageDefence.OnCardSelectSave", "wait 1",
            "call pageDefence.SaveMonsterBatch", "call PopupMsg.OnYes", "wait 4");
        Assert.Equal(nMonster + 1, GC.current.dictMonster.Count);
        Assert.Equal(UIActionType.eActionDealer, GC.eDungeonUIType);
        // A buy and a hatch fail the quests of surviving without them.
        Assert.Contains(QuestType.eNoDearlerSurvival, GC.current.listQuestFail);
        Assert.Contains(QuestType.eNoCultureSurvival, GC.current.listQuestFail);
        // Each egg bought raises the next one's price.
        Assert.Equal("60G", pageDefence.obj.listStoreCard[0].textType.text);
        // Closing the store leaves the dealer and returns to the action tree.
        Game.Play("call pageDefence.StoreBuyEnd", "wait 3");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheDemonLordPowerUpIsPaidAndOpensTheSacrifice()
    {
        Game.ToNode(TaskKey.eMonsterDealer);
        // Gold is set to a known 200, so the charge can be checked as 200 minus the price read
        // beforehand.
        GC.nGold = 200;
        long uPrice = GC.GetStorePrice(ActionStoreKey.eMWCompose);
        int nLevel = GC.current.dataMW.nLevel;
        Buy("Demon Lord Power-up");
        Assert.Equal(200 - uPrice, GC.nGold);
        Game.Live<ScrollItemCard>().First(c => c.eCardCmd == CardCmd.eMWComposeItem).OnClick();
        // After the confirm, AutoMonsterBatch places the monsters and the save with Yes ends the
        // placement step.
        Game.Play("call pageDefence.OnMWComposeConfirm", "wait 5", "call pageDefence.AutoMonsterBatch",
            "call pageDefence.SaveMonsterBatch", "call PopupMsg.OnYes", "wait 4");
        Assert.True(GC.current.dataMW.nLevel > nLevel);
        Assert.Equal(UIActionType.eActionDealer, GC.eDungeonUIType);

        // With only 10 gold the next power-up is not sold: the gold stays at 10 and the player
        // stays at the dealer.
        GC.nGold = 10;
        Buy("Demon Lord Power-up");
        Assert.Equal(10, GC.nGold);
        Assert.Equal(UIActionType.eActionDealer, GC.eDungeonUIType);
    }

    [Fact]
    public void TheRoomDealerSellsRoomGoodsAndALevelUpGrowsWithTheDay()
    {
        Game.ToNode(TaskKey.eRoomDealer);
        // The room dealer shows exactly these three goods, in this order.
        Assert.Equal(new[] { "Build Pack", "Room Modification", "Room Level Up" },
            pageDefence.obj.listStoreCard.Where(c => c.gameObject.activeSelf).Select(c => c.txtName.text));
        // The day is raised to 7 before buying the level-up.
        GC.nDay = 7;
        Buy("Room Level Up");
        ScrollItemCard card = pageDefence.obj.listPlayerCardItem.First(c => c.gameObject.activeSelf);
        int nLevel = card.dataPlayerArea.nLevel;
        card.OnClick();
        Game.Play("call pageDefence.OnPlayerCardListSelect", "wait 3");
        Assert.True(card.dataPlayerArea.nLevel > nLevel);
        Assert.Equal(UIActionType.eActionDealer, GC.eDungeonUIType);

        // Goods dearer than the gold held are not sold.
        GC.nGold = 10;
        long uGold = GC.nGold;
        Buy("Build Pack");
        Assert.Equal(uGold, GC.nGold);
        Assert.Equal(UIActionType.eActionDealer, GC.eDungeonUIType);
    }

    [Fact]
    public void MonstersAndEquipmentAreSoldForGold()
    {
        Game.ToNode(TaskKey.eDealer);
        // Choosing the monster sale switches the UI into sale mode.
        Buy("Sell Monsters");
        Assert.Equal(UIActionType.eMonsterSale, GC.eDungeonUIType);
        int nMonster = GC.current.dictMonster.Count;
        long uGold = GC.nGold;
        // Marks the first visible monster for sale; MonsterSale then removes it and pays for it.
        pageDefence.obj.listMonsterSaleItem.First(c => c.gameObject.activeSelf).itemCard.OnClick();
        Game.Play("call pageDefence.MonsterSale", "wait 5");
        Assert.Equal(nMonster - 1, GC.current.dictMonster.Count);
        Assert.True(GC.nGold > uGold);
        // This call also leads back from the monster sale to the dealer.
        Game.Play("call pageDefence.BackEquipmentSale", "wait 1");
        Assert.Equal(UIActionType.eActionDealer, GC.eDungeonUIType);

        // Gives the first monster a new piece of equipment, so the equipment sale has something to
        // sell.
        GC.GetPlayerMonsterList(true)[0].listNewEquipment.Add(GC.CreateNewPlayerEquipment());
        Buy("Sell Equipment");
        uGold = GC.nGold;
        pageDefence.obj.listEquipmentSaleItem.First(c => c.gameObject.activeSelf).itemCard.OnClick();
        Game.Play("call pageDefence.OnEquipmentSale", "wait 5");
        Assert.Empty(GC.GetPlayerMonsterList(true)[0].listNewEquipment);
        Assert.True(GC.nGold > uGold);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheDarkDealerCorruptsAPrisonerAndTakesSacrificesPastTheSoulCap()
    {
        Game.ToNode(TaskKey.eDarkDealer);
        // The souls are set to equal the cap, so the dungeon has no room left for more.
        GC.nDungeonMaxSoul = 150;
        GC.uSoul = 150;
        // Two prisoners of the first hero unit are created: one is corrupted here and the other is
        // sacrificed below.
        short sHero = BData.dictUnit.Values.First(u => u.eUnitType == UnitType.eHero).sID;
        GC.CreateNewPlayerPrisoner(sHero);
        GC.CreateNewPlayerPrisoner(sHero);
        int nMonster = GC.current.dictMonster.Count;
        Game.Live<ActionCard>().First(c => c.eCardCmd == CardCmd.eDecadence).OnClick();
        // Corruption turns one prisoner into a monster and costs souls, so the soul count falls
        // below 150.
        Game.Play("tap listDarkStoreCard", "call ScrollItemDarkStore.OnClick", "call pageDefence.OnConfirmDarkDealerItem", "wait 1");
        Assert.Equal(nMonster + 1, GC.current.dictMonster.Count);
        Assert.Single(GC.GetPlayerPrisonerList());
        Assert.True(GC.uSoul < 150);
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);

        // Back at the dealer, a sacrifice worth more than the room left under the cap is asked first.
        Game.Play("call pageDefence.ReturnToDungeonCardSelector", "wait 1");
        // The souls are filled back to the cap, so any soul the sacrifice gives would go past it
        // and the game has to ask first.
        GC.nDungeonMaxSoul = 150;
        GC.uSoul = 150;
        Game.Live<ActionCard>().First(c => c.eCardCmd == CardCmd.eSacrifice).OnClick();
        Game.Play("tap listDarkStoreCard", "call ScrollItemDarkStore.OnClick", "call pageDefence.OnConfirmDarkDealerItem");
        Assert.Contains(UIMgr.listPage, p => p is PopupMsg);
        Game.Play("call PopupMsg.OnYes", "wait 5");
        // The Yes answer lets the sacrifice take the last prisoner.
        Assert.Empty(GC.GetPlayerPrisonerList());
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }
}
