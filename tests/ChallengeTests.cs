/*
 * Plays a challenge battle from the title screen to the boss's defeat through scripted Game.Play
 * steps, then checks the clear count, the maseog reward, the reward popup and the way to the
 * game-over page. Both tests share ToChallengeBoss, which boots the game, runs an optional setup,
 * seeds the random generator and then plays the same fixed script. Because setup runs before the
 * script, a test can plant saved challenge state that the clear then reads. The second test uses
 * this to plant one earlier easy clear, so its clear is a repeat and gives no reward and no
 * message popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>A challenge run to its clear: the boss falls, the clear is counted and its reward claimed.</summary>
public class ChallengeTests : EmptySaveAfterEach
{
    // The "Choice" challenge on easy, started from the title, past its first start option, its next row all bosses.
    static void ToChallengeBoss(Action setup = null)
    {
        Game.Boot();
        GC.nClearDiff = 10;
        // Runs after Boot and before the title steps, so whatever it writes into GC.current is in
        // place when the challenge starts.
        setup?.Invoke();
        // A fixed seed makes the random draws repeat, so the same script reaches the same boss on
        // every run.
        UnityEngine.Random.InitState(7);
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectChallengeBattle", "call pageTitle.OnNext",
            "call pageTitle.NextChallenge", "call pageTitle.ViewChallengeBattle", "call PopupChallengeBattle.SelectEasy", "call PopupChallengeBattle.SelectChallenge",
            "call pageTitle.OnNext", "wait 4");
        // Replaces the drawn start offers with a single one, so the next tap on listEventItem
        // always takes eStartOption1.
        pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(EventKey.eStartOption1) });
        Game.Play("tap listEventItem", "call EventDistItem.OnSelect", "wait 6");
        Game.TakeNode(TaskKey.eBossBattle);
        // At most 120 rounds of half a second, so the loop is bounded at 60 seconds of game time
        // and stops as soon as the UI leaves battle mode.
        for (int i = 0; i < 120 && GC.eDungeonUIType == UIActionType.eBattle; i++)
        {
            // Walks a copy of the list so the loop still holds if SetExecuted changes listAllHero;
            // null entries are skipped.
            foreach (Unit hero in pageDefence.obj.listAllHero.ToList()) if (hero != null) hero.SetExecuted();
            Game.Play("wait 0.5");
        }
        Game.Play("wait 1");
    }

    [Fact]
    public void TheChallengeBossFallsTheRewardIsClaimedAndTheRunEnds()
    {
        ToChallengeBoss();
        Assert.Equal(BattleMode.eChallenge, GC.current.eBattleMode);
        // Taken before the result screen is passed, so the reward is measured against it: 500
        // before must be 600 after.
        long uMaseog = GC.uMaseog;
        Game.Play("call pageDefence.OnBattleResultNext", "wait 1");
        PopupChallengeClear page = UIMgr.listPage.OfType<PopupChallengeClear>().Single();
        Assert.Equal(1, GC.GetChallengeBattleClearCnt(ChallengeBattleKey.eChoiceAB, 0));
        // The easy reward: 100 maseog, counted from the clear.
        Assert.Equal(uMaseog + 100, GC.uMaseog);
        Assert.Contains("PopupChallengeClear/textClear: \"Challenge Cleared!\"", Player.Show());
        Game.Play("call PopupChallengeClear.GetReward");
        Assert.Contains("Reward received: ", Player.Show());
        // After the claim the button is off, so the same reward cannot be taken twice.
        Assert.False(page.btnReward.interactable);
        // The reward message has to be closed with OK before GameOver is called.
        Game.Play("call PopupMsg.OnOK", "call PopupChallengeClear.GameOver", "wait 2");
        Assert.Contains(UIMgr.listPage, p => p is PopupGameOver);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void ASecondClearGivesNoRewardAndGoesStraightToTheGameOver()
    {
        // One earlier easy clear makes this clear the second, so the count becomes 2 and maseog
        // stays the same.
        ToChallengeBoss(() => GC.current.dictChallenge[ChallengeBattleKey.eChoiceAB] = new PlayerChallengeBattle { eKey = ChallengeBattleKey.eChoiceAB, nEasyClear = 1 });
        long uMaseog = GC.uMaseog;
        Game.Play("call pageDefence.OnBattleResultNext", "wait 1");
        Assert.Equal(2, GC.GetChallengeBattleClearCnt(ChallengeBattleKey.eChoiceAB, 0));
        Assert.Equal(uMaseog, GC.uMaseog);
        Assert.False(UIMgr.listPage.OfType<PopupChallengeClear>().Single().btnReward.interactable);
        Game.Play("call PopupChallengeClear.GameOver", "wait 2");
        // With no reward there is no message to close, so GameOver leads straight to the game-over
        // page.
        Assert.DoesNotContain(UIMgr.listPage, p => p is PopupMsg);
        Assert.Contains(UIMgr.listPage, p => p is PopupGameOver);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }
}
