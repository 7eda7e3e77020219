/*
 * Plays the day phase the way a player would. Each test starts from Game.NewRun or Game.ToNode,
 * drives pageDefence with scripted Game.Play steps and direct handler calls, and then reads GC for
 * the resulting UI mode and the changed dictionaries. Four helpers keep the steps short: TakeOffer
 * takes a start offer, TapArea taps an area, AreaOf finds an area by room, and PickDungeonAction
 * opens an action card and confirms it. Many tests end by checking that Loop.log recorded no
 * exception during the steps.
 */
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using EngineStandIn;
using UnityEngine;
using Xunit;

/// <summary>The day's jobs after the start options: rooms, monsters, reward cards, the dungeon's
/// actions, events, options and sorting, played as the Player plays them.</summary>
public class DayTests
{
    // Takes the start offer named strText; the offers are drawn anew each run, so one not drawn is offered as the game offers it.
    internal static void TakeOffer(string strText, EventKey eKey)
    {
        if (!Game.Live<EventDistItem>().Any(e => e.textName.text.Contains(strText)))
            pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(eKey) });
        // Matching uses Contains, so "gold" selects any offer whose name includes it; First takes
        // the earliest such offer.
        Game.Live<EventDistItem>().First(e => e.textName.text.Contains(strText)).OnSelect();
        // The wait gives the chosen option's effects time to play out before the test asserts on
        // them.
        Game.Play("wait 3");
    }

    internal static void TapArea(Area area)
    {
        // The press and the release each get their own frame, so the game sees a press and then a
        // release, as it does for a tap.
        Input.FeedPress(area.gameObject);
        Loop.Frame();
        Input.FeedRelease();
        Loop.Frame();
    }

    /// <summary>
    /// Returns the first area whose player data holds the given room, so eNone gives an empty area;
    /// First throws when no area matches.
    /// </summary>
    internal static Area AreaOf(RoomKey eRoom) => pageDefence.obj.dictArea.Values.First(a => GC.GetPlayerAreaData(a.uAreaUID).eRoomID == eRoom);

    static void PickDungeonAction(string strName)
    {
        // The action's name must match exactly, and OnCardSelectSave then confirms the choice.
        Game.Live<ActionCard>().First(c => c.txtName.text == strName).OnClick();
        Game.Play("call pageDefence.OnCardSelectSave", "wait 0.5");
    }

    [Fact]
    public void TrapOfferIsBuiltOnAnEmptyAreaAndTheRunGoesOn()
    {
        Game.NewRun();
        TakeOffer("trap", EventKey.eStartOption4);
        // Taking the trap offer puts the UI in room-building mode.
        Assert.Equal(UIActionType.eDungeonSet, GC.eDungeonUIType);
        Area area = AreaOf(RoomKey.eNone);
        TapArea(area);
        // The build button must be shown once an area has been tapped.
        Assert.True(pageDefence.obj.btnDungeonSet.gameObject.activeSelf);
        Game.Play("call pageDefence.OnDungeonRoomSet", "wait 4");

        Assert.Equal(RoomType.eTrap, BData.GetRoom(GC.GetPlayerAreaData(area.uAreaUID).eRoomID).eRoomType);
        // A trap holds no monsters: no placement screen, no question, on to the action tree.
        Assert.Empty(UIMgr.listPage);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void MonsterOfferIsPlacedInARoomAfterTheQuestions()
    {
        Game.NewRun();
        TakeOffer("monster", EventKey.eStartOption2);
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
        // Re-placing with the answer Yes takes every monster off the map, and the next line checks
        // that none is left in an area.
        Game.Play("call pageDefence.PlayerMonsterReBatch", "call PopupMsg.OnYes");
        Assert.All(GC.GetPlayerMonsterList(true), m => Assert.Equal(0L, m.uBattleArea));

        Area area = AreaOf(RoomKey.eBattle);
        // One tap on the battle room places exactly one monster there.
        TapArea(area);
        Assert.Single(GC.GetBatchMonsterByArea(area.uAreaUID));
        Game.Play("call pageDefence.SaveMonsterBatch");
        // Saving while other monsters are still unplaced asks for confirmation first, and Yes
        // accepts it.
        Assert.Contains("Some monsters are not placed", Player.Show());
        Game.Play("call PopupMsg.OnYes", "wait 4");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        // The area is looked up again after the save rather than reused from before it.
        Assert.Single(GC.GetBatchMonsterByArea(AreaOf(RoomKey.eBattle).uAreaUID));
    }

    [Fact]
    public void RewardCardsAreTakenOneSelectorAfterAnother()
    {
        Game.NewRun();
        TakeOffer("gold", EventKey.eStartOption1);
        int nRelic = GC.current.dictRelic.Count, nMonster = GC.current.dictMonster.Count;
        // Two selectors are queued, and NextScene opens the first; each one opens after the
        // previous one is saved.
        GC.listCardSelector.Add("eRelic,3");
        GC.listCardSelector.Add("eCulture,3");
        pageDefence.obj.NextScene();
        // Taps and saves the first card of the relic selector, which adds exactly one relic.
        Game.Play("wait 0.5", "tap CardItem(Clone)", "call ScrollItemCard.OnClick", "call pageDefence.OnCardSelectSave", "wait 4");
        Assert.Equal(nRelic + 1, GC.current.dictRelic.Count);

        // The next selector opens after the relic: a monster to raise.
        Assert.Equal(UIActionType.eCardSelector, GC.eDungeonUIType);
        // The culture selector adds a monster, which then has to be placed, so the UI moves on to
        // monster placement.
        Game.Play("tap CardItem(Clone)", "call ScrollItemCard.OnClick", "call pageDefence.OnCardSelectSave", "wait 0.5");
        Assert.Equal(nMonster + 1, GC.current.dictMonster.Count);
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void RestHealsTheDemonLordAndEndsTheDay()
    {
        Game.ToNode(TaskKey.eDungeon);
        // HP starts at a known 100, so any healing shows as a value above 100.
        GC.current.fMWHP = 100f;
        PickDungeonAction("Rest");
        Game.Play("call PopupMsg.OnYes", "wait 3");
        Assert.True(GC.current.fMWHP > 100f);
        // Resting marks the no-rest survival quest as failed.
        Assert.Contains(QuestType.eSurvivalNoRest, GC.current.listQuestFail);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.Equal(1, GC.nDay);
    }

    [Fact]
    public void RoomTrainingUpgradesTheTappedRoom()
    {
        Game.ToNode(TaskKey.eDungeon);
        PickDungeonAction("Room Training");
        Area area = AreaOf(RoomKey.eBattle);
        TapArea(area);
        // Starts the upgrade of the area that was tapped, and the bRoomUpgrade flag on that area
        // is checked afterwards.
        Game.Play("call pageDefence.StartRoomUpgrade", "wait 4");
        Assert.True(GC.GetPlayerAreaData(area.uAreaUID).bRoomUpgrade);
    }

    [Fact]
    public void MonsterTrainingUpgradesThePickedMonster()
    {
        Game.ToNode(TaskKey.eDungeon);
        PickDungeonAction("Monster Training");
        // Takes the first visible card in the player card list and later reads the upgrade flag on
        // its own monster data.
        ScrollItemCard card = pageDefence.obj.listPlayerCardItem.First(c => c.gameObject.activeSelf);
        card.OnClick();
        Game.Play("call pageDefence.OnPlayerCardListSelect", "wait 3");
        Assert.True(card.dataPlayerMonster.bUpgrade);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
    }

    [Fact]
    public void ReadingABookCountsARead()
    {
        Game.ToNode(TaskKey.eDungeon);
        PickDungeonAction("Read");
        // The total of all read counts is taken first, so reading any one book raises it by
        // exactly one.
        int nRead = GC.current.dictBook.Values.Sum(b => b.nTotalReadCnt);
        Game.Live<ScrollItemCard>().First(c => c.eCardCmd == CardCmd.eBook).OnClick();
        Game.Play("call pageDefence.OnCardSelectSave", "wait 3");
        Assert.Equal(nRead + 1, GC.current.dictBook.Values.Sum(b => b.nTotalReadCnt));
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
    }

    [Fact]
    public void AnEventIsPlayedThroughToTheNextDay()
    {
        Game.ToNode(TaskKey.eEvent);
        Assert.Equal(UIActionType.eActionEvent, GC.eDungeonUIType);
        // Entering an event marks the no-event survival quest as failed.
        Assert.Contains(QuestType.eSurvivalNoEvent, GC.current.listQuestFail);
        long uGold = GC.nGold;
        int nMonster = GC.current.dictMonster.Count;
        int nRoom = GC.current.dictAreaBlueprint.Values.Count(a => a.eRoomID != RoomKey.eNone);
        // At most six rounds, each answering whichever screen the event has opened: monster
        // placement, building on an empty area, a free item pick, or the next event choice. The
        // loop stops once the action tree is back.
        for (int i = 0; i < 6 && GC.eDungeonUIType != UIActionType.eActionCardTree; i++)
        {
            if (GC.eDungeonUIType == UIActionType.eMonsterSet) Game.Play("call pageDefence.SaveMonsterBatch", "call PopupMsg.OnYes", "wait 3");
            else if (GC.eDungeonUIType == UIActionType.eDungeonSet)
            {
                TapArea(AreaOf(RoomKey.eNone));
                Game.Play("call pageDefence.OnDungeonRoomSet", "wait 3");
            }
            else if (GC.eDungeonUIType == UIActionType.eFreeSelectItem)
                Game.Play("tap listFreeSelectItem", "call pageDefence.OnFreeSelectItemDetail", "call pageDefence.GetFreeSelectItem", "wait 3");
            else Game.Play("tap listEventItem", "call EventDistItem.OnSelect", "wait 3");
        }
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        // The first choice of every event gives or costs something.
        Assert.True(GC.nGold != uGold || GC.current.dictMonster.Count > nMonster || GC.current.dictRelic.Count > 0
            || GC.current.dictAreaBlueprint.Values.Count(a => a.eRoomID != RoomKey.eNone) > nRoom);
    }

    [Fact]
    public void EscapeOpensTheOptionsAndRetireEndsTheRun()
    {
        Game.NewRun();
        TakeOffer("gold", EventKey.eStartOption1);
        // Escape opens the option menu, and pressing it again closes the menu.
        Game.Play("key Escape");
        Assert.True(pageDefence.obj.goOptionMenu.activeSelf);
        Game.Play("call pageDefence.OnOptionMute", "key Escape");
        Assert.False(pageDefence.obj.goOptionMenu.activeSelf);
        // Mute stays set after the menu is closed.
        Assert.True(GC.option.bMute);

        // Retiring needs the Yes answer and ends at the game-over page.
        Game.Play("call pageDefence.OnOptionRetire", "call PopupMsg.OnYes", "wait 1");
        Assert.Contains(UIMgr.listPage, p => p is PopupGameOver);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheTopBarShowsThePlacedMonstersOfHighestLevel()
    {
        Game.NewRun();
        // The three placed monsters at rising levels, in the order the dungeon reads them.
        var listPlaced = GC.GetPlayerMonsterList(true).Where(m => m.uBattleArea != 0L).ToList();
        // Index i gets level i, so with three monsters the levels are 0, 1 and 2; the top bar
        // shows each level plus one, with the highest first, which gives Lv.3, Lv.2 and Lv.1.
        for (int i = 0; i < listPlaced.Count; i++) listPlaced[i].nLevel = i;
        // The levels were written directly, so the page is refreshed to read them again.
        pageDefence.obj.RefreshBatchMonster();
        string strShow = Player.Show();
        Assert.Contains("textTopDungeonInfoBatchMonTop1Lv: \"Lv.3\"", strShow);
        Assert.Contains("textTopDungeonInfoBatchMonTop2Lv: \"Lv.2\"", strShow);
        Assert.Contains("textTopDungeonInfoBatchMonTop3Lv: \"Lv.1\"", strShow);
    }

    [Fact]
    public void MonsterSetListSortsByTheChosenOrder()
    {
        Game.NewRun();
        TakeOffer("monster", EventKey.eStartOption2);
        Game.Play("call pageDefence.PlayerMonsterReBatch", "call PopupMsg.OnYes");
        // The second monster gets level 5, which makes it the highest and the one expected first
        // after sorting by level.
        GC.GetPlayerMonsterList(true)[1].nLevel = 5;
        Game.Play("call CustomDropbox.OpenOptions");
        // Picks the dropdown entry whose data holds eLv; entries without data are skipped.
        Game.Live<DropBoxItem>().First(d => d.data != null && d.data.obj.Equals(SortMgr.SortType.eLv)).OnClick();

        // The chosen order is stored under the "MonsterSet" key.
        Assert.Equal(SortMgr.SortType.eLv, GC.GetSorting("MonsterSet"));
        var listLv = pageDefence.obj.listNonLocPlayerMon.Select(m => (int)m.nLevel).ToList();
        Assert.Equal(5, listLv[0]);
        Assert.Equal(listLv.OrderByDescending(n => n), listLv);
    }
}
