/*
 * Win executes every hero on screen in half-second steps until the result screen comes up. Each
 * test reaches a battle node with Game.ToNode, wins, then claims reward rows by tapping them, and
 * checks GC.listBattleReward and GC.eDungeonUIType after each step. The boss test goes on to the
 * hero-upgrade cards, and the last test retires into the game over and follows it back to the
 * title.
 */
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using EngineStandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>The ends of a battle: its rewards, the boss's hero-upgrade cards and the game over.</summary>
public class ResultTests
{
    // The battle won: each hero is struck down as it comes, until the result screen.
    internal static void Win()
    {
        // At most 120 steps of half a second, 60 seconds in all, so a battle that never ends fails
        // the assert below in place of looping forever.
        for (int i = 0; i < 120 && GC.eDungeonUIType == UIActionType.eBattle; i++)
        {
            // ToList copies the hero list before any hero is executed, and null entries are
            // skipped.
            foreach (Unit hero in pageDefence.obj.listAllHero.ToList()) if (hero != null) hero.SetExecuted();
            Game.Play("wait 0.5");
        }
        Game.Play("wait 1");
        Assert.Equal(UIActionType.eBattleResult, GC.eDungeonUIType);
    }

    [Fact]
    public void TheRewardRowsGiveGoldAndCardsThenTheDayGoesOn()
    {
        Game.ToNode(TaskKey.eGeneralBattle);
        Win();
        int nBattleGold = pageDefence.obj.nBattleGold;
        long uGold = GC.nGold;
        // The gold row shows nBattleGold, claiming it adds exactly that amount, and only the card
        // row is left.
        Assert.Contains("pageDefence/eGold/textDesc: \"+" + nBattleGold + "\"", Player.Show());
        Game.Play("tap eGold", "call ScrollItemBattleReward.OnClick");
        Assert.Equal(uGold + nBattleGold, GC.nGold);
        Assert.Equal(new[] { ItemType.eBattleReward }, GC.listBattleReward);

        Game.Play("tap eBattleReward", "call ScrollItemBattleReward.OnClick");
        Assert.Equal(UIActionType.eCardSelector, GC.eDungeonUIType);
        // The selector offers three cards; skipping them empties the rewards and returns to the
        // action tree.
        Assert.Equal(3, pageDefence.obj.nCardSelectCnt);
        Game.Play("call pageDefence.OnCardSelectSkip", "wait 3");
        Assert.Empty(GC.listBattleReward);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void AnEliteRelicIsTakenOrGivenUpAndNextLeavesTheRest()
    {
        Game.ToNode(TaskKey.eSpecialBattle);
        Win();
        Assert.Contains(ItemType.eRelicOne, GC.listBattleReward);
        int nRelic = GC.current.dictRelic.Count;
        Game.Play("tap eRelicOne", "call ScrollItemBattleReward.OnClick");
        Assert.True(pageDefence.obj.goBattleResultDecide.activeSelf);
        // The relic on offer is read from the decide panel and must be a real key.
        RelicKey eKey = pageDefence.obj.eSelectBattleResultRelicKey;
        Assert.NotEqual(RelicKey.eNone, eKey);
        Game.Play("call pageDefence.GetBattleRewardRelic", "wait 4");
        Assert.True(GC.CheckRelic(eKey));
        // Taking the relic adds exactly one entry, and CheckRelic reports that key.
        Assert.Equal(nRelic + 1, GC.current.dictRelic.Count);
        // Taken, the relic is no longer offered; the rows not claimed are left by the next button.
        Assert.DoesNotContain(ItemType.eRelicOne, GC.listBattleReward);
        Assert.Equal(UIActionType.eBattleResult, GC.eDungeonUIType);
        Game.Play("call pageDefence.OnBattleResultNext", "wait 3");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheBossFallsAndTheHeroesTakeAnUpgradeCard()
    {
        Game.ToNode(TaskKey.eBossBattle);
        Win();
        Assert.Contains(ItemType.eRareRelics, GC.listBattleReward);
        Game.Play("tap eRareRelics", "call ScrollItemBattleReward.OnClick");
        Assert.Equal(UIActionType.eCardSelector, GC.eDungeonUIType);
        // Skipping the cards and pressing next leads to the screen for the boss's end, where the
        // hero upgrade cards are shown.
        Game.Play("call pageDefence.OnCardSelectSkip", "call pageDefence.OnBattleResultNext", "wait 1");
        Assert.Equal(UIActionType.eEndBossBattle, GC.eDungeonUIType);

        Game.Play("tap listHeroUpgradeItem", "call ScrollItemHeroUpgrade.OnClick");
        HeroUpgradeKey eKey = pageDefence.obj.eSelectHeroUpgrade;
        Game.Play("call pageDefence.OnHeroUpgradeConfirm", "wait 3");
        // Exactly one upgrade is recorded, and it is the one that was picked.
        Assert.Equal(eKey, GC.current.dictHeroUpgrade.Values.Single().eKey);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void GameOverReturnsToTheTitleWithTheRebirthExp()
    {
        Game.ToNode(TaskKey.eGeneralBattle);
        Win();
        Game.Play("call pageDefence.OnOptionRetire", "call PopupMsg.OnYes", "wait 3");
        Assert.Contains(UIMgr.listPage, p => p is PopupGameOver);
        // Player panel, a press that ends its bars, then rebirth.
        Game.Play("call PopupGameOver.GoToTitle", "call PopupGameOver.GoToTitle", "wait 2");
        // The press that ends the player's bars leaves the demon lord's bar to fill to its share.
        Image imgMWExp = UIMgr.listPage.OfType<PopupGameOver>().Single().imgMWExp;
        Assert.True(imgMWExp.fillAmount > 0f);
        // The bar must equal nExp over the exp needed at the current rebirth level, to three
        // decimals; for example, 30 of 120 gives 0.25.
        Assert.Equal(GC.dataRebirth.nExp * 1f / GC.CalcNeedExpMawangRebirth(GC.dataRebirth.nRebirthLv), imgMWExp.fillAmount, 3);
        Game.Play("call PopupGameOver.GoToTitle", "wait 5");
        Assert.Equal("1_Title", Loop.sceneName);
        // The test passes if either check holds: rebirth exp left over, or a rebirth level above
        // zero.
        Assert.True(GC.GetLong(ValueKey.eUserRebirthExp) > 0 || GC.nUserRebirthLv > 0);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }
}
