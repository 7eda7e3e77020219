/*
 * Each test starts a new run past the gold start offer, takes a dungeon node and builds rooms on
 * empty areas before using the torture card. The torture screen runs in steps (prisoner, tool,
 * torturer), and Material picks an active card from the shared listTortureMaterialCard. A started
 * torture lives in dictTorture with start and end days. It keeps isTorture set on both the
 * prisoner and the torturer until its end day, when the result popup clears it. The soul cap given
 * by an altar is checked from static state directly.
 */
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using EngineStandIn;
using UnityEngine;
using Xunit;

/// <summary>Torturing prisoners: the dungeon's torture card, its three steps, the popup, and the result days later.</summary>
public class TortureTests
{
    // A new run past a gold start offer; then the next row of the action tree all eKey, that node taken.
    static void NewRun()
    {
        Game.NewRun();
        // Only start option 1 is offered and selected, and the wait lets its effect finish.
        pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(EventKey.eStartOption1) });
        Game.Live<EventDistItem>().First().OnSelect();
        Game.Play("wait 6");
    }

    static ScrollItemCard Material(System.Func<ScrollItemCard, bool> pick) =>
        pageDefence.obj.listTortureMaterialCard.First(c => c.gameObject.activeSelf && pick(c));

    // A room built on the first empty area, as the dungeon set builds it, and the dungeon refreshed.
    static void Build(RoomKey eRoom)
    {
        // First throws if no area is empty. RefreshDungeon then makes the page show the new room.
        GC.CreateNewPlayerRoom(GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID == RoomKey.eNone).uID, GC.GetNewPlayerRoom(eRoom));
        pageDefence.obj.RefreshDungeon();
    }

    [Fact]
    public void APrisonerIsTorturedAndItsResultComesOnTheEndDay()
    {
        NewRun();
        Game.TakeNode(TaskKey.eDungeon);
        // The prison raises nDungeonPrisoner above zero, which adding a prisoner requires.
        Build(RoomKey.ePrison);
        Assert.True(GC.nDungeonPrisoner > 0);
        // The first hero in the unit table becomes the prisoner's unit.
        short sHero = BData.dictUnit.Values.First(u => u.eUnitType == UnitType.eHero).sID;
        GC.CreateNewPlayerPrisoner(sHero);
        PlayerPrisonerData prisoner = GC.GetPlayerPrisonerList()[0];
        // The torture card followed by OnCardSelectSave replaces the card select UI with the
        // torture UI.
        Game.Live<ActionCard>().First(c => c.eCardCmd == CardCmd.eTorture).OnClick();
        Game.Play("call pageDefence.OnCardSelectSave", "wait 0.5");
        Assert.True(pageDefence.obj.goUITorture.activeSelf);
        Assert.False(pageDefence.obj.goUICardSelect.activeSelf);

        // The steps: a prisoner, a tool (the feather, one day), a torturer; Next waits for each choice.
        Game.Play("call pageDefence.NextTorture");
        // Next with no prisoner chosen stays on step 0.
        Assert.Equal(0, pageDefence.obj.nTortureProcessIdx);
        Game.Play("tap listTortureMaterialCard", "call ScrollItemCard.OnClick", "call pageDefence.NextTorture");
        // The Feather card is stored as eTickle, as the later assertions show.
        Material(c => c.txtName.text == "Feather").OnClick();
        Game.Play("call pageDefence.NextTorture");
        ScrollItemCard torturer = Material(c => c.eCardCmd == CardCmd.eMaterialTortureMonster);
        torturer.OnClick();
        Game.Play("call pageDefence.StartTorture", "wait 0.5");
        // The popup's gauge starts at the prisoner's mental value.
        Assert.Equal((float)(prisoner.nMaxMental - prisoner.nDmgMental) / prisoner.nMaxMental, UIMgr.listPage.OfType<PopupTorture>().Single().imgPrisonerMental.fillAmount);
        // Confirm saves the torture, and the wait lets the UI return to the action tree.
        Game.Play("call PopupTorture.Confirm", "wait 3");

        PlayerTortureData data = GC.current.dictTorture.Values.Single();
        Assert.True(prisoner.isTorture && torturer.dataPlayerMonster.isTorture);
        // nEndDay is nStartDay plus the tool's term for that torturer. For example, start day 3
        // with a term of 1 ends on day 4.
        Assert.Equal(data.nStartDay + GC.GetTortureTerm(TortureToolKey.eTickle, data.uTortureMonsterID), (int)data.nEndDay);
        Assert.Contains(TortureToolKey.eTickle, GC.current.listUseTortureTool);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);

        // The next node is the end day: the result opens, the prisoner's mind is hurt and the effect is known.
        Game.TakeNode(TaskKey.eDungeon);
        // The result popup opens by itself. Once it closes, the entry is gone, both flags are
        // clear, mental damage is positive and the hero's experience of eTickle is recorded.
        Assert.Contains(UIMgr.listPage, p => p is PopupTorture);
        Game.Play("wait 3", "call PopupTorture.Confirm", "wait 0.5");
        Assert.DoesNotContain(UIMgr.listPage, p => p is PopupTorture);
        Assert.Empty(GC.current.dictTorture);
        Assert.False(prisoner.isTorture || torturer.dataPlayerMonster.isTorture);
        Assert.True(prisoner.nDmgMental > 0);
        Assert.True(GC.GetExperienceTorture(sHero, TortureToolKey.eTickle));
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void AToolInUseIsNotOfferedAgainAndTheToolListShowsItsDaysLeft()
    {
        NewRun();
        Game.TakeNode(TaskKey.eDungeon);
        Build(RoomKey.ePrison);
        short sHero = BData.dictUnit.Values.First(u => u.eUnitType == UnitType.eHero).sID;
        GC.CreateNewPlayerPrisoner(sHero);
        GC.CreateNewPlayerPrisoner(sHero);
        // One prisoner is already under ePain with the run's first monster until two days from
        // now, so only the other prisoner is offered.
        GC.CreateNewPlayerTorture(new PlayerTortureData { uPrisonerID = GC.GetPlayerPrisonerListByUID()[0], eTortureKey = TortureToolKey.ePain,
            uTortureMonsterID = GC.GetPlayerMonsterListByUID()[0], nEndDay = GC.nRefDay + 2 });
        Game.Live<ActionCard>().First(c => c.eCardCmd == CardCmd.eTorture).OnClick();
        Game.Play("call pageDefence.OnCardSelectSave", "wait 0.5");
        Assert.Single(pageDefence.obj.listTortureMaterialCard, c => c.gameObject.activeSelf);
        Material(c => true).OnClick();
        Game.Play("call pageDefence.NextTorture");
        // The whip is in use and is not offered, but the feather is.
        Assert.DoesNotContain(pageDefence.obj.listTortureMaterialCard, c => c.gameObject.activeSelf && c.txtName.text == "Whip");
        Assert.Contains(pageDefence.obj.listTortureMaterialCard, c => c.gameObject.activeSelf && c.txtName.text == "Feather");
        // Start is refused while a step is empty.
        Game.Play("call pageDefence.StartTorture");
        Assert.DoesNotContain(UIMgr.listPage, p => p is PopupTorture);

        // The tool list shows the whip with D-2, its days left.
        Game.Play("call pageDefence.OnClickTortureTool", "wait 0.5");
        ScrollItemTortureTool row = Game.Live<ScrollItemTortureTool>().First();
        Assert.Equal(("Whip", "D-2"), (row.textName.text, row.textState.text));
        // Escape closes the list, and two BackTorture calls leave the torture UI for the card
        // selector.
        Game.Play("key Escape", "wait 0.5", "call pageDefence.BackTorture", "call pageDefence.BackTorture", "wait 0.5");
        Assert.DoesNotContain(UIMgr.listPage, p => p is PopupTortureTool);
        Assert.Equal(UIActionType.eCardSelector, GC.eDungeonUIType);
        Assert.True(pageDefence.obj.goUICardSelect.activeSelf && !pageDefence.obj.goUITorture.activeSelf);
    }

    [Fact]
    public void AnAltarGivesTheSoulCap()
    {
        NewRun();
        // A new run has no soul cap until an altar is built.
        Assert.Equal(0, GC.nDungeonMaxSoul);
        Build(RoomKey.eAltar);
        // The cap equals the altar's fValue02 cast to int, and the soul collection chance becomes
        // positive.
        Assert.Equal((int)BData.GetRoom(RoomKey.eAltar).fValue02, GC.nDungeonMaxSoul);
        Assert.True(GC.nDungeonMaxSoul > 0 && GC.fSoulCollectChance > 0f);
        // Setting soul 50 above the cap reads back as the cap, so uSoul never exceeds
        // nDungeonMaxSoul.
        GC.uSoul = GC.nDungeonMaxSoul + 50;
        Assert.Equal(GC.nDungeonMaxSoul, (int)GC.uSoul);
    }
}
