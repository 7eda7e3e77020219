/*
 * Covers starting a run, sorting, and a run that continues after a restart. SetStartData is called
 * twice so the second call can be seen clearing what the first left. SortMgr is built from its
 * prefab and used on a plain list. RunPlayer runs Player.dll as a separate process with a script
 * piped to its input; the restart tests in this file and RestartTests use it to read a save back.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CALMENO;
using EngineStandIn;
using UnityEngine;
using Xunit;

/// <summary>The rules a run rests on: starting a run, sorting, and the save across a restart.</summary>
public class RuleTests
{
    [Fact]
    public void SetStartDataResetsTheRunAndSavesIt()
    {
        Game.Boot();
        GC.SetStartData(BattleMode.eNormal, MawangKey.eMWTest, 0, UnitSkinKey.eLilith);
        long uStartGold = GC.nGold;
        int nStartMonsters = GC.current.dictMonster.Count;
        Assert.True(GC.CheckPlaying(GC.current));
        Assert.NotEmpty(GC.current.dictAreaBlueprint);

        // A relic and extra gold are added before the second SetStartData, so the test can see
        // them cleared and gold back at its starting value.
        GC.current.dictRelic[RelicKey.eRose] = 1;
        GC.nGold = uStartGold + 500;
        GC.SetStartData(BattleMode.eNormal, MawangKey.eMWTest2, 0, UnitSkinKey.eElizabeth);

        Assert.Empty(GC.current.dictRelic);
        Assert.Equal(uStartGold, GC.nGold);
        Assert.Equal(nStartMonsters, GC.current.dictMonster.Count);
        Assert.Equal(MawangKey.eMWTest2, GC.current.eMawang);
        // The save file in Loop.dataPath must contain the eMawang key after the call.
        Assert.Contains("\"eMawang\"", File.ReadAllText(Path.Combine(Loop.dataPath, "SaveData.json")));
    }

    [Fact]
    public void SortMgrSortsMonstersByLevelBothWays()
    {
        Game.Boot();
        // SortMgr is made from its prefab as a scene object.
        var sort = Object.Instantiate(Resources.Load<GameObject>("SortMgr")).GetComponent<SortMgr>();
        var list = new List<PlayerMonsterData>();
        // uID equals the level, so every entry is distinct.
        foreach (var nLv in new[] { 3, 9, 1 })
            list.Add(new PlayerMonsterData { uID = nLv, sID = 1, nLevel = nLv });

        sort.Init(new List<SortMgr.SortType> { SortMgr.SortType.eLv, SortMgr.SortType.eLvNonReverse });
        sort.Sort(list);
        // eLv sorts from high to low; Next moves on to eLvNonReverse, which sorts from low to
        // high.
        Assert.Equal(new[] { 9, 3, 1 }, list.Select(d => (int)d.nLevel));
        sort.Next();
        sort.Sort(list);
        Assert.Equal(new[] { 1, 3, 9 }, list.Select(d => (int)d.nLevel));
    }

    /// <summary>The Player as its own program, with its input piped in and its data folder given.</summary>
    internal static string RunPlayer(string strData, string strInput)
    {
        // The Player.dll next to the test assembly is run with dotnet, with both of its streams
        // redirected.
        var info = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Player.dll"))
        { RedirectStandardInput = true, RedirectStandardOutput = true };
        // GAME_DATA_PATH points the Player at the folder, so two runs on the same folder make a
        // restart.
        info.Environment["GAME_DATA_PATH"] = strData;
        using var process = Process.Start(info);
        process.StandardInput.Write(strInput);
        // Closing input ends the script, and reading all output before WaitForExit keeps a full
        // pipe from blocking both sides.
        process.StandardInput.Close();
        string strOut = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return strOut;
    }

    [Fact]
    public void RunContinuesAfterARestart()
    {
        // A fresh temporary folder for each run, so no earlier save is read.
        string strData = Path.Combine(Path.GetTempPath(), "game-restart-" + System.Guid.NewGuid().ToString("N"));
        // The first Player starts a normal run and exits, and the second continues it from the
        // same folder.
        RunPlayer(strData, "wait 4\ntap\nwait 3\ncall pageTitle.OnNext\ncall pageTitle.OnNext\ncall pageTitle.SelectNormalBattle\n"
            + "call pageTitle.OnNext\ncall pageTitle.OnNext\nwait 1\ncall pageTitle.OnNext\nwait 4\n");
        string strOut = RunPlayer(strData, "wait 4\ntap\nwait 3\ncall pageTitle.OnContinue\nwait 4\nshow\n");
        Assert.Contains("-- scene 2_Defence --", strOut);
        Assert.Contains("pageDefence/textMawangName: \"Lilith\"", strOut);
    }
}
