/*
 * Takes a Giant room through the free item pick and builds it on an empty area. It then places a
 * monster there and checks that the monster's base stats are raised above the unit's table values.
 */
using System.Linq;
using CALMENO;
using Xunit;

/// <summary>The rooms' table values as their code reads them, seen on the monsters placed in them.</summary>
public class RoomValueTests : EmptySaveAfterEach
{
    [Fact]
    public void AGiantHallRaisesItsMonstersHPAndAttack()
    {
        Game.ToTree();
        Game.Play("call pageDefence.OnFreeSelectItem eRoom", "wait 1");
        pageDefence.obj.OnFreeSelectItemDetail(Game.Live<DicItem>().First(d => d.roomData?.eRoomKey == RoomKey.eGiant));
        Game.Play("call pageDefence.GetFreeSelectItem", "wait 1");
        // The room goes on the first empty area; after the placement is reopened, tapping the
        // Giant area puts a monster in it.
        DayTests.TapArea(DayTests.AreaOf(RoomKey.eNone));
        Game.Play("call pageDefence.OnDungeonRoomSet", "wait 4", "call pageDefence.PlayerMonsterReBatch", "call PopupMsg.OnYes");
        DayTests.TapArea(DayTests.AreaOf(RoomKey.eGiant));
        Game.Play("call pageDefence.SaveMonsterBatch", "call PopupMsg.OnYes", "wait 4");

        PlayerMonsterData mon = GC.GetBatchMonsterByArea(DayTests.AreaOf(RoomKey.eGiant).uAreaUID).Single();
        BattleStat stat = GC.GetBaseStat(mon, false);
        // Both HP and attack must be above the unit's table base, and each failure message prints
        // the value found.
        Assert.True(stat.fCalcHP > BData.GetUnit(mon.sID).fHPBase, "HP " + stat.fCalcHP);
        Assert.True(stat.fCalcAtk > BData.GetUnit(mon.sID).fATKBase, "attack " + stat.fCalcAtk);
    }
}
