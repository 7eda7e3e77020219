using System.Linq;
using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>The battle's speed button, the boss count and the result's two kinds of level-up.</summary>
public class SpeedTests
{
    [Fact]
    public void TheSpeedButtonStepsTheSpeedAndKeepsItAfterARestart()
    {
        Game.ToBattle();
        Assert.Equal("x1", pageDefence.obj.AttachTxt.text);
        float fMana = GC.fMana;
        Game.Play("wait 2");
        float fGainX1 = GC.fMana - fMana;
        Game.Play("call pageDefence.OnGameSpeed");
        Assert.Equal("x2", pageDefence.obj.AttachTxt.text);
        fMana = GC.fMana;
        Game.Play("wait 2");
        // The same wait at x2 gains twice the mana.
        Assert.Equal(2f, (GC.fMana - fMana) / fGainX1);

        // The program started again, the run continued: its battle runs at x2.
        string strOut = RuleTests.RunPlayer(Loop.dataPath, "wait 4\ntap\nwait 3\ncall pageTitle.OnContinue\nwait 4\nshow\n");
        Assert.Contains("pageDefence/AttachTxt: \"x2\"", strOut);

        // Past x2 (x3 only with its rebirth item) comes x0, the pause, then x0.5.
        Game.Play("call pageDefence.OnGameSpeed");
        Assert.Equal("x0", pageDefence.obj.AttachTxt.text);
        Game.Play("call pageDefence.OnGameSpeed");
        Assert.Equal("x0.5", pageDefence.obj.AttachTxt.text);
    }

    [Fact]
    public void ABossWonIsCountedAndTheNextWaveIsSmaller()
    {
        Game.ToNode(TaskKey.eBossBattle);
        ResultTests.Win();
        Assert.Equal(1, GC.nBossBattle);

        // The next node a battle: on day 2 after one boss the wave is 8 + (2 + 6 - 10) / 2 = 7 heroes.
        int y = GC.nNowTaskTreeY + 1;
        for (int x = 0; x < GC.current.eTaskTree.GetLength(0); x++) GC.current.eTaskTree[x, y] = TaskKey.eGeneralBattle;
        Game.Play("call pageDefence.OnBattleResultNext", "wait 1", "tap listHeroUpgradeItem", "call ScrollItemHeroUpgrade.OnClick",
            "call pageDefence.OnHeroUpgradeConfirm", "wait 3", "tap listActionCard", "call ScrollItemCard.OnClick", "wait 3");
        ResultTests.Win();
        Assert.Equal(2, GC.nDay);
        Assert.Equal(7, pageDefence.obj.nCreateHeroListIdx);
    }

    [Fact]
    public void EachKindOfLevelUpShowsWithItsButton()
    {
        Game.ToNode(TaskKey.eGeneralBattle);
        // The demon lord and every room one exp short of their next level.
        GC.current.dataMW.nNewExp = GC.CalcNeedExpMonster(GC.current.dataMW.nLevel) - 1;
        foreach (PlayerAreaData data in GC.current.dictAreaBlueprint.Values) data.nNewExp = GC.CalcNeedExpRoom(data.eRoomID, data.nLevel) - 1;
        ResultTests.Win();
        Assert.Contains("pageDefence/textBattleResultMon: \"Monster Level Up\"", Player.Show());
        // Monsters that stood in a room may level up too, and come before her.
        Assert.Contains(Player.Show().Split('\n'), l => l.StartsWith("pageDefence/listShowCard") && l.EndsWith("/txtName: \"Lilith\""));
        Assert.DoesNotContain("\"Battlefield\"", Player.Show());

        Game.Play("call pageDefence.OnBattleResultRoom");
        Assert.Contains("/txtName: \"Battlefield\"", Player.Show());
        // The room card's label is its own, not that of the card it was cloned from.
        Assert.DoesNotContain("%) Lv.", Player.Show());
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }
}
