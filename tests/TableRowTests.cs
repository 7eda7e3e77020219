/*
 * Each test reaches the action tree or a new run, feeds one table row into the page that uses it
 * and checks the state the row should produce. That state may be counts in the save, the dungeon
 * UI type, a shown text or bonus values. DarkStoreCard finds an active dark-store card by monster
 * ID so that a test can click it. Most tests end by checking the log for exceptions, so a row that
 * throws deep inside a handler still fails the test.
 */
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>Jobs that rest on the tables' rows: consciousness, a prisoner's mind, facility rooms, start offers, events and hero upgrades.</summary>
public class TableRowTests
{
    static ScrollItemDarkStore DarkStoreCard(short sID) =>
        pageDefence.obj.listDarkStoreCard.First(c => c.gameObject.activeSelf && c.dataMonster.sID == sID);

    [Fact]
    public void TheDarkDealerTurnsAPlainMonsterIntoItsEquipmentAndRefusesAModifiedOne()
    {
        Game.ToTree();
        // The dark dealer node is opened at the current tree X, one step further in Y.
        pageDefence.obj.selectActionTree(TaskKey.eDarkDealer, GC.nNowTaskTreeX, GC.nNowTaskTreeY + 1, 0);
        Game.Play("wait 3");
        // Soul cap and soul are raised to 1000 so that cost cannot block the trade.
        GC.nDungeonMaxSoul = 1000;
        GC.uSoul = 1000;
        // A monster with ID 201 is added beside those the run already owns, and nMonster includes
        // it.
        GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(201), false);
        int nMonster = GC.current.dictMonster.Count;
        Game.Live<ActionCard>().First(c => c.eCardCmd == CardCmd.eConsciousness).OnClick();

        // Slime King, made from a recipe, can't be made into equipment.
        DarkStoreCard(201).OnClick();
        // The refused card stays unclicked and a message explains why. OnOK closes the message
        // before the next pick.
        Assert.False(DarkStoreCard(201).isClick);
        Assert.Contains("This can't be made into equipment.", Player.Show());
        Game.Play("call PopupMsg.OnOK");

        DarkStoreCard(101).OnClick();
        Game.Play("call pageDefence.OnConfirmDarkDealerItem", "wait 1");
        // Confirming consumes the monster, so the count falls by one. The temporary equipment is
        // 1101, whose sOriginMonID points back at 101.
        Assert.Equal(nMonster - 1, GC.current.dictMonster.Count);
        Assert.Equal(1101, GC.dataTempEquipment.sID);
        Assert.Equal(101, BData.GetEquipment(GC.dataTempEquipment.sID).sOriginMonID);
        Assert.Equal(UIActionType.eCompareAndList, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void ATortureLowersAHerosMind()
    {
        Game.ToTree();
        // The prisoner is created directly. nMaxMental must be positive, or the range checked
        // below would be empty.
        PlayerPrisonerData prisoner = GC.CreateNewPlayerPrisoner(10001, 0f, false);
        Assert.True(prisoner.nMaxMental > 0);
        long uMonster = GC.GetPlayerMonsterList(true)[0].uID;
        // EndTorture applies the result at once, using the run's first monster as torturer.
        GC.EndTorture(new PlayerTortureData { uPrisonerID = prisoner.uID, uTortureMonsterID = uMonster, eTortureKey = TortureToolKey.ePain });
        // Some of the mind is gone, not all.
        Assert.InRange(prisoner.nDmgMental, 1, prisoner.nMaxMental - 1);
    }

    [Fact]
    public void ALoungeIsBuiltWithoutThePlacementScreen()
    {
        Game.ToTree();
        // The lounge is queued as a room to place, and the set screen is opened by hand.
        GC.listDungeonSetData.Add(GC.GetNewPlayerRoom(RoomKey.eLounge));
        pageDefence.obj.SettingUI(UIActionType.eDungeonSet, true);
        // Tapping area C01(Clone) and confirming builds the room. The UI must then return to the
        // action tree with no message popup left open.
        Game.Play("tap C01(Clone)", "call pageDefence.OnDungeonRoomSet", "wait 4");
        Assert.Contains(GC.current.dictAreaBlueprint.Values, a => a.eRoomID == RoomKey.eLounge);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.DoesNotContain(UIMgr.listPage, p => p is PopupMsg);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheRoomOfferBuildsARoomAndTheChainedOfferOpensTheNextOne()
    {
        Game.NewRun();
        // Every read of eRandomStartOption makes a new draw, and 200 draws must include both
        // offers under test.
        var listDrawn = Enumerable.Range(0, 200).Select(i => BData.eRandomStartOption.eKey).ToList();
        Assert.Contains(EventKey.eStartOption6, listDrawn);
        Assert.Contains(EventKey.eStartOption7, listDrawn);

        // Offering a single start option and selecting it runs that row's effect, which leaves one
        // room to place.
        pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(EventKey.eStartOption6) });
        Game.Live<EventDistItem>().First().OnSelect();
        Game.Play("wait 1");
        Assert.Equal(UIActionType.eDungeonSet, GC.eDungeonUIType);
        Assert.Single(GC.listDungeonSetData);

        // Crossroads leads on to Second Thoughts, still among the start offers.
        Game.NewRun();
        // This runs on a fresh run, because the first offer already moved the UI to the dungeon
        // set screen.
        pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(EventKey.eStartOption7) });
        Game.Live<EventDistItem>().First().OnSelect();
        Game.Play("wait 1");
        // The chained offer stays on the start option screen, shows its own name and offers two
        // choices.
        Assert.Equal(UIActionType.eStartOption, GC.eDungeonUIType);
        Assert.Equal("Second Thoughts", pageDefence.obj.textEventName.text);
        Assert.Equal(2, Game.Live<EventDistItem>().Length);
    }

    [Fact]
    public void TheSummoningCircleGrantsAFreePickOfAMonster()
    {
        Game.ToTree();
        // RefreshAbsentEvent rebuilds the absent list, and the free pick event must not be in it.
        GC.RefreshAbsentEvent();
        Assert.DoesNotContain(EventKey.eFreeSelectItem, GC.listAbsentEvent);
        pageDefence.obj.InitActionEvent(BData.GetEvent(EventKey.eFreeSelectItem));
        pageDefence.obj.SettingUI(UIActionType.eActionEvent);
        int nMonster = GC.current.dictMonster.Count;
        Game.Live<EventDistItem>().First().OnSelect();
        Game.Play("wait 0.5");
        Assert.Equal(UIActionType.eFreeSelectItem, GC.eDungeonUIType);
        // The first DicItem with unitData is a monster entry. Picking it and confirming adds one
        // monster and moves the UI to monster set.
        pageDefence.obj.OnFreeSelectItemDetail(Game.Live<DicItem>().First(d => d.unitData != null));
        Game.Play("call pageDefence.GetFreeSelectItem", "wait 0.5");
        Assert.Equal(nMonster + 1, GC.current.dictMonster.Count);
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheFallenShrineShowsItsShrineAndBuildsIt()
    {
        Game.ToTree();
        pageDefence.obj.InitActionEvent(BData.GetEvent(EventKey.eFallenShrine));
        pageDefence.obj.SettingUI(UIActionType.eActionEvent);
        EventDistItem dist = Game.Live<EventDistItem>().First();
        // This event shows its reward detail button, and the detail names the shrine.
        Assert.True(dist.goRewardDetail.activeSelf);
        dist.ShowRewardDetail();
        Assert.Equal("Shrine of Blood", pageDefence.obj.itemEventReward.txtName.text);
        dist.OnSelect();
        Game.Play("wait 4");
        // Choosing the event builds a BloodShield room and leaves exactly one relic in the save.
        Assert.Contains(GC.current.dictAreaBlueprint.Values, a => a.eRoomID == RoomKey.eBloodShield);
        Assert.Single(GC.current.dictRelic);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void HeroUpgradesDoWhatTheirNamesSay()
    {
        Game.ToTree();
        // Each upgrade is applied by setting the field and then confirming.
        pageDefence.obj.eSelectHeroUpgrade = HeroUpgradeKey.eHUHeroDamageDown1;
        pageDefence.obj.OnHeroUpgradeConfirm();
        pageDefence.obj.eSelectHeroUpgrade = HeroUpgradeKey.eHUHeroHPUp1;
        pageDefence.obj.OnHeroUpgradeConfirm();
        // Both bonuses appear only after RefreshGlobalBonus and are compared to three decimal
        // places.
        GC.RefreshGlobalBonus();
        // Heroes take a tenth less damage, not none, and have a tenth more HP.
        Assert.Equal(0.9f, GC.fHeroReduceDmg, 3);
        Assert.Equal(1.1f, GC.fHeroBonusHP, 3);
    }
}
