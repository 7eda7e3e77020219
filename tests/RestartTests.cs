/*
 * Each test plays the game in process, which writes its save to Loop.dataPath. It then runs the
 * Player as a separate process through RuleTests.RunPlayer on that folder and looks for the same
 * screen lines in that process's output. Shown picks out the lines of the current screen that
 * contain a given text, so the lines from before and after the restart can be compared word for
 * word.
 */
using System.Linq;
using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>What a restart reads back: the game played, then the Player started again on the same data folder.</summary>
public class RestartTests : EmptySaveAfterEach
{
    /// <summary>
    /// A script that passes the start screen, continues the saved run and prints the screen.
    /// </summary>
    const string strContinue = "wait 4\ntap\nwait 3\ncall pageTitle.OnContinue\nwait 4\nshow\n";

    /// <summary>The lines of the screen that hold a text.</summary>
    static string[] Shown(string strText) => Player.Show().Split('\n').Where(l => l.Contains(strText)).ToArray();

    [Fact]
    public void GoldIsShownAfterARestart()
    {
        Game.ToTree();
        // Single requires exactly one gold line, and that line must appear unchanged after the
        // restart.
        string strGold = Shown("textGoldText").Single();
        Assert.Contains(strGold, RuleTests.RunPlayer(Loop.dataPath, strContinue));
    }

    [Fact]
    public void RunLeftAtItsStartOffersContinuesAtThem()
    {
        Game.NewRun();
        // The offer names are read before the restart; all three must show again, so the run comes
        // back at its start offers.
        string[] arrOffers = Shown("listEventItem").Where(l => l.Contains("/textName")).ToArray();
        string strOut = RuleTests.RunPlayer(Loop.dataPath, strContinue);
        Assert.Equal(3, arrOffers.Length);
        Assert.All(arrOffers, l => Assert.Contains(l, strOut));
    }

    [Fact]
    public void ClaimedQuestIsKept()
    {
        Game.Boot();
        // The log value is set before the title, so the quest list has a quest to complete.
        GC.SetLog(LogKey.eDaysMaxDiff0, 10);
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OpenQuest", "tap listItem", "call ScrollItemQuest.CompleteQuest");
        string strOut = RuleTests.RunPlayer(Loop.dataPath, "wait 4\ntap\nwait 3\ncall pageTitle.OpenQuest\nshow\n");
        // The maseog count and the quest list are read from the restarted Player.
        Assert.Contains("PopupQuest/textMaseog: \"10\"", strOut);
        Assert.Contains("PopupQuest/listItem/txtName: \"[Normal] Survive 30 days.\"", strOut);
    }

    [Fact]
    public void SortChoiceIsKept()
    {
        // The monster succession page of the wizard lists with a sort.
        const string strToSuccession = "wait 4\ntap\nwait 3\ncall pageTitle.OnNext\ncall pageTitle.OnNext\ncall pageTitle.SelectNormalBattle\ncall pageTitle.OnNext\n";
        Game.Boot();
        GC.nUserRebirthLv = 10; GC.BuyRebirthStore(ValueKey.eRebirthPack1, 1); GC.UnlockRebirthStoreItem(ValueKey.eRebirthPack1, ValueKey.eSuccessionMon);
        Game.Play(strToSuccession.TrimEnd().Split('\n'));
        // The tapped option is checked to read Level, and that label must still be there after the
        // restart.
        Game.Play("call CustomDropbox.OpenOptions", "tap listItems(Clone) 6", "call DropBoxItem.OnClick");
        string strSort = Shown("cDropBoxSort/itemMain/textLabel:").Single();
        Assert.EndsWith("\"Level\"", strSort);
        Assert.Contains(strSort, RuleTests.RunPlayer(Loop.dataPath, strToSuccession + "show\n"));
    }
}
