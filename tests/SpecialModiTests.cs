/*
 * Each test reaches a dealer node with material rooms or monsters ready and buys the modification
 * good with 1000 gold. It then picks a recipe and its materials and starts the make. Buy and Build
 * set up the dungeon directly through static state and then refresh the page, while Rooms turns
 * the rooms of one key into tap commands for the scripted player. Gold is read before each start
 * call, so the test checks that the store price is charged exactly once, or not at all when the
 * choice is incomplete.
 */
using System.Linq;
using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>Special modification: a recipe picked from the store's list, its materials picked, the special room or monster made.</summary>
public class SpecialModiTests
{
    // A new run past a gold start offer, on a dealer's node, with materials, and the store's goods bought.
    static void Buy(TaskKey eKey, string strGoods, System.Action materials)
    {
        // materials runs after the node is reached and before the purchase, so the rooms or
        // monsters exist when the store opens its list.
        Game.ToNode(eKey);
        materials();
        GC.nGold = 1000;
        DealerTests.Buy(strGoods);
    }

    static void Build(RoomKey eRoom)
    {
        // The room goes onto the first blueprint whose eRoomID is eNone, and First throws if no
        // area is empty. RefreshDungeon then makes the new room appear in dictRoom.
        GC.CreateNewPlayerRoom(GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID == RoomKey.eNone).uID, GC.GetNewPlayerRoom(eRoom));
        pageDefence.obj.RefreshDungeon();
    }

    /// <summary>
    /// Each command taps the room's area by its object name. The commands are built once, so an
    /// area name stays usable after the room on it is gone.
    /// </summary>
    static string[] Rooms(RoomKey eRoom) => pageDefence.obj.dictRoom.Values.Where(r => r.eRoom == eRoom).Select(r => "tap " + r.scArea.name).ToArray();

    [Fact]
    public void TwoOperationRoomsBecomeSpecialOperations()
    {
        Buy(TaskKey.eRoomDealer, "Room Modification", () => { Build(RoomKey.eOpertaion); Build(RoomKey.eOpertaion); });
        Assert.Equal(UIActionType.eRoomSpecialModi, GC.eDungeonUIType);
        Game.Play("tap listSpecialModiList", "call ScrollItemRoomSpecialModi.OnClick", "call pageDefence.InitSpecialModiRoomMake");
        Assert.Equal(RoomKey.eSpecialOperation, pageDefence.obj.eSpecialModiMain);
        // These taps are captured before the make and select both operation rooms as materials.
        string[] tapMaterials = Rooms(RoomKey.eOpertaion);
        Game.Play(tapMaterials);
        // The expected gold is taken before StartSpecialModi, so it differs from the current gold
        // by exactly one eRoomModi price.
        long uGold = GC.nGold - GC.GetStorePrice(ActionStoreKey.eRoomModi);
        pageDefence.obj.StartSpecialModi();
        Assert.Equal(uGold, GC.nGold);
        Game.Play("wait 5");
        // After the make, both materials are removed and the single result waits in
        // listDungeonSetData.
        Assert.Empty(Rooms(RoomKey.eOpertaion));
        Assert.Equal(UIActionType.eDungeonSet, GC.eDungeonUIType);
        Assert.Equal(RoomKey.eSpecialOperation, GC.listDungeonSetData.Single().eRoomID);
        // The result is placed on the first material's area, which the make freed.
        Game.Play(tapMaterials[0], "call pageDefence.OnDungeonRoomSet", "wait 2");
        Assert.Single(Rooms(RoomKey.eSpecialOperation));
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void AnAltarAndACemeteryBecomeAGreatAltarThatRaisesTheSoulCap()
    {
        Buy(TaskKey.eRoomDealer, "Room Modification", () => { Build(RoomKey.eAltar); Build(RoomKey.eCemetery); });
        // The areas are captured before the make, because the rooms on them are consumed.
        Area[] materials = pageDefence.obj.dictRoom.Values.Where(r => r.eRoom == RoomKey.eAltar || r.eRoom == RoomKey.eCemetery).Select(r => r.scArea).ToArray();
        // The recipe is picked by its shown name from the active list items.
        pageDefence.obj.listSpecialModiList.First(i => i.gameObject.activeInHierarchy && i.txtName.text == "Great Altar").OnClick();
        Game.Play("call pageDefence.InitSpecialModiRoomMake");
        foreach (Area area in materials) DayTests.TapArea(area);
        pageDefence.obj.StartSpecialModi();
        Game.Play("wait 5");
        DayTests.TapArea(materials[0]);
        Game.Play("call pageDefence.OnDungeonRoomSet", "wait 2");
        // Only one altar-type or cemetery room may remain, the upgraded altar, and it raises
        // nDungeonMaxSoul to 200.
        Assert.Equal(new[] { RoomKey.eAltarUpg1 }, pageDefence.obj.dictRoom.Values.Select(r => r.eRoom).Where(k => BData.GetRoom(k).bAlter || k == RoomKey.eCemetery));
        Assert.Equal(200, GC.nDungeonMaxSoul);
    }

    /// <summary>
    /// Counts the owned monsters with each of the three IDs, in the order given.
    /// </summary>
    static int[] Count() => new short[] { 101, 104, 201 }.Select(s => GC.GetPlayerMonsterList(true).Count(m => m.sID == s)).ToArray();

    [Fact]
    public void ASlimeAndAGoblinBecomeASlimeKing()
    {
        Buy(TaskKey.eMonsterDealer, "Monster Modification", () => { GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(101)); GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(104)); });
        Assert.Equal(UIActionType.eMonsterSpeicalModi, GC.eDungeonUIType);
        int[] nBefore = Count();
        Game.Play("tap listSpecialMonsterModiList", "call ScrollItemMonsterSpecialModi.OnClick", "call pageDefence.InitSpecialModiMonsterMake",
            "tap listSpecialMonsterModiMaterial", "call ScrollItemCard.OnClick", "tap listSpecialMonsterModiMaterial", "call ScrollItemCard.OnClick");
        long uGold = GC.nGold - GC.GetStorePrice(ActionStoreKey.eMonModi);
        pageDefence.obj.StartSpecialMonsterModi();
        Assert.Equal(uGold, GC.nGold);
        Game.Play("wait 5");
        // Both materials drop by one each, and the made monster appears exactly once.
        Assert.Equal(new[] { nBefore[0] - 1, nBefore[1] - 1, 1 }, Count());
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void NothingIsMadeBeforeTheRecipeAndItsMaterialsArePicked()
    {
        Buy(TaskKey.eRoomDealer, "Room Modification", () => { Build(RoomKey.eOpertaion); Build(RoomKey.eOpertaion); });
        // Opening the make screen before any recipe is chosen leaves eSpecialModiMain unset.
        Game.Play("call pageDefence.InitSpecialModiRoomMake");
        Assert.NotEqual(RoomKey.eSpecialOperation, pageDefence.obj.eSpecialModiMain);
        // Only one of the two operation rooms is tapped as a material.
        Game.Play("tap listSpecialModiList", "call ScrollItemRoomSpecialModi.OnClick", "call pageDefence.InitSpecialModiRoomMake", Rooms(RoomKey.eOpertaion)[0]);
        long uGold = GC.nGold;
        pageDefence.obj.StartSpecialModi();
        // Gold is unchanged, the refusal message shows, both rooms stay and the UI stays on the
        // modification screen.
        Assert.Equal(uGold, GC.nGold);
        Game.Play("wait 1");
        Assert.Contains("Not enough materials.", Player.Show());
        Assert.Equal(2, Rooms(RoomKey.eOpertaion).Length);
        Assert.Equal(UIActionType.eRoomSpecialModi, GC.eDungeonUIType);
    }
}
