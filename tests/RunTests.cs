/*
 * Walks the title wizard forward and back, opens a new run on its start offers, and takes the gold
 * offer to reach the action tree. Each step checks the active objects, the scene name or the
 * screen text.
 */
using System.Linq;
using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>The title wizard and a new run, played as the Player plays them.</summary>
public class RunTests
{
    static void ToTitle()
    {
        Game.Boot();
        // The seed is set before the title, so random draws repeat from run to run.
        UnityEngine.Random.InitState(7);
        Game.Play("wait 4", "tap", "wait 3");
    }

    /// <summary>
    /// Offers with an empty name are left out, so only the offers actually shown are counted.
    /// </summary>
    static EventDistItem[] Offers() => Game.Live<EventDistItem>().Where(e => e.textName.text != "").ToArray();

    [Fact]
    public void WizardGoesNextAndBack()
    {
        ToTitle();
        Assert.True(pageTitle.obj.goMainMenu.activeSelf);
        Game.Play("call pageTitle.OnNext");
        Assert.True(pageTitle.obj.goCharSelect.activeSelf);
        Assert.Contains("pageTitle/txtMWName: \"Lilith\"", Player.Show());
        Game.Play("call pageTitle.OnBack");
        Assert.False(pageTitle.obj.goCharSelect.activeSelf);
        Assert.True(pageTitle.obj.goMainMenu.activeSelf);
    }

    [Fact]
    public void NewRunOpensTheDefenceOnItsStartOptions()
    {
        Game.NewRun();
        Assert.Equal("2_Defence", Loop.sceneName);
        Assert.True(GC.current.bActive);
        Assert.Equal(MawangKey.eMWTest, GC.current.eMawang);
        Assert.Equal(UIActionType.eStartOption, GC.eDungeonUIType);
        Assert.Equal(3, Offers().Length);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void StartOptionLeadsToTheActionTree()
    {
        // The gold offer taken (Game.ToTree sets it, the draw being random per run).
        Game.ToTree();
        Assert.True(pageDefence.obj.actionTreeCanvas.gameObject.activeInHierarchy);
        Assert.Contains("actionTreeCanvas/listActionCard/txtName: \"Battle\"", Player.Show());
        // After the gold offer the player has 200 gold.
        Assert.Equal(200, GC.nGold);
    }
}
