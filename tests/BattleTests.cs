using System.Linq;
using CALMENO;
using EngineStandIn;
using UnityEngine;
using Xunit;

/// <summary>The heroes' night attack, played from a new run's first battle node.</summary>
public class BattleTests
{
    // A new run, the start offer of gold or a relic, then the first node of the action tree (a battle).
    static pageDefence ToBattle()
    {
        Game.ToBattle();
        return pageDefence.obj;
    }

    [Fact]
    public void TheWaveReachesTheDemonLordAndTheBattleEnds()
    {
        var page = ToBattle();
        Assert.Equal(UIActionType.eBattle, GC.eDungeonUIType);
        Game.Play("wait 3");
        Assert.Contains(page.listAllHero, h => h.nowArea != null);
        for (int i = 0; i < 60 && GC.eDungeonUIType == UIActionType.eBattle && UIMgr.listPage.Count == 0; i++) Game.Play("wait 1");

        // The heroes who reached the dark road fought the demon lord there.
        Assert.True((float)GC.current.fMWHP < GC.statMW.fCalcHP);
        if (GC.current.fMWHP > 0f)
        {
            // The last hero fell: night, and the result screen with its rewards.
            Assert.Equal(UIActionType.eBattleResult, GC.eDungeonUIType);
            Assert.True(page.bClearHero);
            Assert.True(GC.GetLong(ValueKey.eNormalHeroKill) > 0);
            Assert.Contains(ItemType.eBattleReward, GC.listBattleReward);
        }
        else
        {
            Assert.Equal("PopupGameOver", UIMgr.listPage.Last().name);
        }
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheStiffGoddessStiffensTheMonstersWhenAHeroEntersTheDemonLordsRoom()
    {
        var page = ToBattle();
        page.dictGoddess[GoddessType.eGoddessStiffOnMWRoom] = 1f;
        GC.RefreshGlobalBonus();
        Assert.False(GC.CheckRelic(RelicKey.eUnknowRelic16));
        Assert.NotEmpty(page.listAllMonster);
        page.OnMWRoomEnter(page.listAllHero.First(), page.MWRoom);
        // The goddess acts without the red scroll relic.
        Assert.All(page.listAllMonster, m => Assert.True(m.CheckBuff(BuffKey.eStiff)));
    }

    [Fact]
    public void TheMapJoinsTheEntranceToTheDarkRoad()
    {
        var page = ToBattle();
        Area Cell(int x, int y) => page.dictArea.Values.First(a => GC.GetPlayerAreaData(a.uAreaUID).nGridX == x && GC.GetPlayerAreaData(a.uAreaUID).nGridY == y);
        // Heroes start on the right exit of the entrance cell (0, 0) ...
        Assert.Equal(new Vector2(45.2f, 0f), page.dictStartPos.Values.Single());
        Assert.Same(Cell(0, 0), page.GetNextArea(0L, page.dictStartPos.Values.Single()));
        // ... and the cell beside the dark road shares its exit with the demon lord's room.
        Vector2 vDoor = Cell(2, 0).listWayPointPos.Single(v => page.MWRoom.scArea.listWayPointPos.Contains(v));
        Assert.Same(page.MWRoom.scArea, page.GetNextArea(Cell(2, 0).uAreaUID, vDoor));
        Assert.Equal(RoomType.eFight, page.MWRoom.eType);
    }
}
