using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
        // A fresh start of the program: GC's static state as it was first, no save in the new folder.
        ResetStatics();
        GC.current = new CALMENO.SaveData();
        GC.option = new CALMENO.SaveOption();
        Player.Boot();
    }

    static Dictionary<FieldInfo, object> dictFirst;

    /// <summary>GC's static fields back to the values they had before the first test; collections copied.</summary>
    static void ResetStatics()
    {
        var fields = typeof(GC).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (dictFirst == null)
            dictFirst = fields.ToDictionary(f => f, f => Copy(f.GetValue(null)));
        else
            foreach (var pair in dictFirst) pair.Key.SetValue(null, Copy(pair.Value));
    }

    static object Copy(object value)
    {
        if (value is System.Array array) return array.Clone();
        if (!(value is IEnumerable items) || value is string) return value;
        var copy = System.Activator.CreateInstance(value.GetType());
        if (copy is IDictionary dict) foreach (DictionaryEntry e in (IDictionary)value) dict.Add(e.Key, e.Value);
        else foreach (var item in items) ((IList)copy).Add(item);
        return copy;
    }

    /// <summary>A new normal run with the first demon lord, at its start offers; the draws seeded.</summary>
    public static void NewRun(System.Action setup = null)
    {
        Boot();
        // What earlier runs left in the save, before the title reads it.
        setup?.Invoke();
        UnityEngine.Random.InitState(7);
        Play("wait 4", "tap", "wait 3", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle",
            "call pageTitle.OnNext", "call pageTitle.OnNext", "wait 1", "call pageTitle.OnNext", "wait 4");
    }

    /// <summary>A new run past the start offer of gold, on the action-card tree.</summary>
    public static void ToTree()
    {
        NewRun();
        TakeGoldOffer();
    }

    /// <summary>The run's start offer of gold taken, on to the action-card tree.</summary>
    public static void TakeGoldOffer()
    {
        // Three of the start options are drawn; the gold one is set so the walk doesn't rest on the draw.
        pageDefence.obj.InitStartOptionEvnet(new List<CALMENO.StartOptionData> { BData.GetStartOption(CALMENO.EventKey.eStartOption1) });
        Live<EventDistItem>().First().OnSelect();
        Play("wait 3");
    }

    /// <summary>The next row of the action tree all eKey (the nodes the current one leads to), and that node taken.</summary>
    public static void TakeNode(CALMENO.TaskKey eKey)
    {
        int x = GC.nNowTaskTreeX, y = GC.nNowTaskTreeY + 1;
        for (int i = x - 1; i <= x + 1; i++) if (i >= 0 && i < GC.current.eTaskTree.GetLength(0)) GC.current.eTaskTree[i, y] = eKey;
        pageDefence.obj.actionTreeCanvas.InitActionTree(false);
        Play("tap listActionCard", "call ScrollItemCard.OnClick", "wait 3");
    }

    /// <summary>A new run past the gold start offer, on a node of kind eKey.</summary>
    public static void ToNode(CALMENO.TaskKey eKey)
    {
        ToTree();
        Play("wait 3");
        TakeNode(eKey);
    }

    /// <summary>The first battle of a new run: the tree's first card taken.</summary>
    public static void ToBattle()
    {
        NewRun();
        FirstBattle();
    }

    /// <summary>From the start offers: the gold one taken, then the tree's first card (a battle).</summary>
    public static void FirstBattle()
    {
        TakeGoldOffer();
        Play("tap listActionCard", "call ScrollItemCard.OnClick", "wait 3");
    }

    /// <summary>The live components of a type, in scene order.</summary>
    public static T[] Live<T>() where T : UnityEngine.Component =>
        Loop.AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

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

/// <summary>
/// For test classes that change the rebirth store's counts and unlocks, which are static: after each test
/// the next starts from an empty save.
/// </summary>
public abstract class EmptySaveAfterEach : System.IDisposable
{
    public void Dispose()
    {
        GC.current = new CALMENO.SaveData();
        BData.RefreshGameData();
    }
}
