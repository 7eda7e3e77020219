using System;
using System.Linq;
using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>Table rows the code reads: the rebirth store's packs, fallen heroes, the Build node's Rest, relic rates.</summary>
public class TableFixTests : EmptySaveAfterEach
{
    [Fact]
    public void EveryMaseogPackSellsEachOfItsItemsToItsCap()
    {
        Game.Boot();
        GC.nUserRebirthLv = 2000;
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OpenRebirthStore");
        Assert.DoesNotContain(BData.GetUnit(1003), BData.listUnlockMawang);
        // A pack is bought until it greys out; the later packs open as packs are bought.
        for (int i = 0; i < 200; i++)
        {
            ScrollItemMaseogStore item = PopupRebirthStore.single.listItem.FirstOrDefault(s => s.gameObject.activeSelf && s.btn.interactable
                && BData.GetRebirthStorePackData(s.eKey).eCategory == RebirthStoreCategory.eMaseog);
            if (item == null) break;
            Game.Play("call PopupRebirthStore.SelectItem " + item.eKey, "call PopupRebirthStore.OnBuy", "call PopupMsg.OnOK");
        }
        foreach (RebirthStorePackData pack in BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog))
            foreach (ValueKey eItem in pack.listDetail)
                Assert.Equal(BData.GetRebirthStore(eItem).nMax, GC.GetRebirthStoreTotalBuyCnt(eItem));
        // Every row is sold: in a maseog pack, or in the paid pack.
        Assert.All(BData.dictRebirthStore.Keys, e => Assert.NotNull(BData.GetRebirthPackOfItem(e)));
        Assert.Contains(BData.GetUnit(1003), BData.listUnlockMawang);
    }

    [Fact]
    public void AFallenHeroIsMadeIntoItsFallenEquipmentAtTheDarkDealer()
    {
        Game.ToNode(TaskKey.eDarkDealer);
        GC.nDungeonMaxSoul = 2000;
        GC.uSoul = 2000;
        // A prisoner whose mind is broken keeps its form: the squire falls.
        GC.CreateNewPlayerPrisoner(10001, 1f);
        Game.Live<ActionCard>().First(c => c.eCardCmd == CardCmd.eDecadence).OnClick();
        Game.Play("tap listDarkStoreCard", "call ScrollItemDarkStore.OnClick", "call pageDefence.OnConfirmDarkDealerItem", "wait 1");
        Assert.Contains(GC.current.dictMonster.Values, m => m.sID == 20001);

        Game.Play("call pageDefence.ReturnToDungeonCardSelector", "wait 1");
        GC.nDungeonMaxSoul = 2000;
        GC.uSoul = 2000;
        Game.Live<ActionCard>().First(c => c.eCardCmd == CardCmd.eConsciousness).OnClick();
        Game.Live<ScrollItemDarkStore>().First(c => c.dataMonster != null && c.dataMonster.sID == 20001).OnClick();
        Game.Play("call pageDefence.OnConfirmDarkDealerItem", "wait 1");
        Assert.Equal(2001, GC.dataTempEquipment.sID);
        Assert.DoesNotContain(GC.current.dictMonster.Values, m => m.sID == 20001);
        Assert.Contains("\"Fallen Squire's Equipment\"", Player.Show());
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheTreeHoldsNoRestNode()
    {
        Game.ToTree();
        // Rest is one of the Build node's actions, not a node of the tree.
        Assert.DoesNotContain(TaskKey.eRest, GC.current.eTaskTree.Cast<TaskKey>());
    }

    [Fact]
    public void WetPurseAddsATenthToTheGoldGained()
    {
        Game.ToNode(TaskKey.eGeneralBattle);
        GC.current.dictRelic[RelicKey.eWetPurse] = 1;
        ResultTests.Win();
        int nBattleGold = pageDefence.obj.nBattleGold;
        long uGold = GC.nGold;
        Game.Play("tap eGold", "call ScrollItemBattleReward.OnClick");
        Assert.Equal(uGold + nBattleGold + nBattleGold / 10, GC.nGold);
    }
}
