using System.IO;
using EngineStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game as the Player starts it: scene 0_Start, then typed commands.</summary>
public static class Game
{
    public static void Boot()
    {
        Loop.dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
        Loop.output = null;
        // A fresh install: no save in the new folder, so the run state starts empty.
        GC.current = new CALMENO.SaveData();
        GC.option = new CALMENO.SaveOption();
        Player.Boot();
    }

    public static void Play(params string[] commands)
    {
        foreach (var c in commands) Player.Do(c);
    }
}

public class StartTests
{
    [Fact]
    public void TapAfterTheIntroChangesToTheTitle()
    {
        Game.Boot();
        Game.Play("wait 4");
        Assert.Contains("pageStart/textStart: \"Tap to start\"", Player.Show());
        Game.Play("tap", "wait 3");
        Assert.Equal("1_Title", Loop.sceneName);
        Assert.NotNull(pageTitle.obj);
    }

    [Fact]
    public void TapDuringTheIntroIsIgnored()
    {
        Game.Boot();
        Game.Play("wait 1", "tap", "wait 3");
        Assert.Equal("0_Start", Loop.sceneName);
    }
}
