using System;
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>The table rows that make jobs reachable: the legend challenge, the beyond skin, the function pack, the dark dealer's draw, the room offer.</summary>
public class TableTests : EmptySaveAfterEach
{
    // Fragile Lord cleared up to hard: its legend picked on the title and the run started.
    static void ToLegend()
    {
        Game.Boot();
        GC.nClearDiff = 10;
        GC.current.dictChallenge[ChallengeBattleKey.eCareMawang] = new PlayerChallengeBattle { eKey = ChallengeBattleKey.eCareMawang, nEasyClear = 1, nNormalClear = 1, nHardClear = 1 };
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectChallengeBattle", "call pageTitle.OnNext",
            "call pageTitle.NextChallenge", "call pageTitle.NextChallenge", "call pageTitle.ViewChallengeBattle", "call PopupChallengeBattle.SelectLegend",
            "call PopupChallengeBattle.SelectChallenge", "call pageTitle.OnNext", "wait 4");
    }

    // Past a gold start offer, on a node of kind eKey.
    static void ToNode(TaskKey eKey)
    {
        pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(EventKey.eStartOption1) });
        Game.Play("tap listEventItem", "call EventDistItem.OnSelect", "wait 6");
        Game.TakeNode(eKey);
    }

    [Fact]
    public void ALegendChallengeStartsAtItsOwnDifficulty()
    {
        ToLegend();
        Assert.Equal("2_Defence", Loop.sceneName);
        Assert.Equal(3, GC.current.nChallengeBattleDiff);
        Assert.Equal(15, GC.nDifficult);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheLegendRewardTurnsIreaBeyondAtRebirthLevel14()
    {
        ToLegend();
        GC.GetMWRebirthData(MawangKey.eMWTest8).nRebirthLv = 14;
        // The legend boss falls: the clear grants Irea's beyond skin.
        GC.ChallengeBattleClear(false);
        Assert.Equal(new[] { UnitSkinKey.eIreaBeyond }, GC.current.listUnlockUnitSkin);
        Game.Play("call pageDefence.GameOver", "wait 1");
        Assert.True(GC.GetMWRebirthData(MawangKey.eMWTest8).isBeyond);
        Assert.False(GC.GetMWRebirthData(MawangKey.eMWTest).isBeyond);
    }

    [Fact]
    public void TheFunctionPackSellsRoomExchangeAndItsCardShowsAtTheDungeon()
    {
        Game.Boot();
        GC.nUserRebirthLv = 50;
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OpenRebirthStore");
        for (int i = 0; i < 5; i++)
            Game.Play("call PopupRebirthStore.SelectItem eFunctionPack", "call PopupRebirthStore.OnBuy", "call PopupMsg.OnOK");
        Assert.True(GC.CheckBuyRebirthStoreItem(ValueKey.eRoomExchange) && GC.CheckBuyRebirthStoreItem(ValueKey.eAutoPower));

        // A run of the first demon lord (the unlocked event adds its ban page), to a dungeon node.
        UnityEngine.Random.InitState(7);
        Game.Play("key Escape", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext",
            "call pageTitle.OnNext", "call pageTitle.OnNext", "wait 1", "call pageTitle.OnNext", "wait 4");
        // The locked Blood Portal may now be drawn.
        GC.RefreshAbsentEvent();
        Assert.DoesNotContain(EventKey.eBloodPortal, GC.listAbsentEvent);
        ToNode(TaskKey.eDungeon);
        Assert.Contains(Game.Live<ActionCard>(), c => c.txtName.text == "Room Exchange");
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void BoughtAutoAttackCastsThePowerOnceTheManaIsThere()
    {
        Game.ToTree();
        GC.BuyRebirthStore(ValueKey.eFunctionPack, 1);
        GC.UnlockRebirthStoreItem(ValueKey.eFunctionPack, ValueKey.eAutoPower);
        Game.Play("tap listActionCard", "call ScrollItemCard.OnClick", "wait 3", "call pageDefence.toggledAutoAtk");
        int nCost = GC.GetPowerCost(pageDefence.obj.eLastClickPower);
        Game.Play("wait 10");
        // Ten seconds of mana, each cost spent as it fills.
        Assert.True(GC.fMana < nCost);
        Assert.Equal(UIActionType.eBattle, GC.eDungeonUIType);
    }

    [Fact]
    public void TheDarkDealerIsDrawnOnceTheDungeonHasAnAltar()
    {
        Game.ToTree();
        Assert.DoesNotContain(TaskKey.eDarkDealer, GC.current.eTaskTree.Cast<TaskKey>());
        GC.CreateNewPlayerRoom(GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID == RoomKey.eNone).uID, GC.GetNewPlayerRoom(RoomKey.eAltar));
        pageDefence.obj.RefreshDungeon();
        // The tree's last row passed: the next one is drawn.
        GC.SetActionTree(false);
        Assert.Contains(TaskKey.eDarkDealer, GC.current.eTaskTree.Cast<TaskKey>());
    }

    [Fact]
    public void TheBuildPackOffersThreeRooms()
    {
        Game.NewRun();
        ToNode(TaskKey.eRoomDealer);
        DealerTests.Buy("Build Pack");
        Assert.Equal(3, Game.Live<ScrollItemCard>().Count(c => c.eCardCmd == CardCmd.eRoom));
    }
}
