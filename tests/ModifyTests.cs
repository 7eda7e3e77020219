/*
 * Each test builds a dungeon state in code and then plays one modification through its screens,
 * checking the monster count, the equipment or the room IDs it leaves behind. Most tests then
 * confirm the monster placement the change opens and check that the day returns to the action tree
 * without any exception in Loop.log. NewRun takes the gold start offer, and Reward uses a fixed
 * seed to deal the reward cards that Take picks from.
 */
using System.Collections.Generic;
using System.Linq;
using CALMENO;
using EngineStandIn;
using UnityEngine;
using Xunit;

/// <summary>The dungeon's modifications: monster and demon-lord compose, equipment, room exchange, free pick.</summary>
public class ModifyTests
{
    // A new run past the gold start offer, on the action tree; before runs there (a purchase, a room).
    static void NewRun(System.Action before = null)
    {
        Game.NewRun();
        // Start offers are drawn at random per run; if none mentions gold, eStartOption1 replaces
        // them, so the next line always finds a gold offer.
        if (!Game.Live<EventDistItem>().Any(e => e.textName.text.Contains("gold")))
            pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(EventKey.eStartOption1) });
        Game.Live<EventDistItem>().First(e => e.textName.text.Contains("gold")).OnSelect();
        Game.Play("wait 3");
        // before runs after the offer, once the action tree is up.
        before?.Invoke();
    }

    // The battle reward's cards after the first node, with three more monsters; the seed decides the cards.
    static void Reward(int nSeed)
    {
        NewRun();
        // The tree point is set to 0 on the current column before the next scene is entered.
        GC.SetTaskTreePoint(GC.nNowTaskTreeX, 0);
        for (int i = 0; i < 3; i++) GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(GC.sRandomMonster));
        // A battle-reward selector is queued, and NextScene opens it.
        GC.listCardSelector.Add("eBattleReward,3");
        // The seed is set just before NextScene, so a given seed always deals the same cards; the
        // tests below use 6 to get compose cards and 3 to get an equipment card.
        UnityEngine.Random.InitState(nSeed);
        pageDefence.obj.NextScene();
        Game.Play("wait 0.5");
    }

    static void Take(CardCmd eCmd)
    {
        // Clicks the first card with the command and then saves the selection.
        Game.Live<ScrollItemCard>().First(c => c.eCardCmd == eCmd).OnClick();
        Game.Play("call pageDefence.OnCardSelectSave", "wait 1");
    }

    [Fact]
    public void TwoMonstersFuseIntoOne()
    {
        Reward(6);
        Take(CardCmd.eMonCompose);
        int nMonster = GC.current.dictMonster.Count;
        // ToList fixes the two cards before any of them is clicked.
        foreach (var c in Game.Live<ScrollItemCard>().Where(c => c.eCardCmd == CardCmd.eMonComposeItem).Take(2).ToList()) c.OnClick();
        Assert.True(pageDefence.obj.btnMonsterComposeConfirm.interactable);
        Game.Play("call pageDefence.OnClickMonCompose", "wait 5");
        // Two monsters become one, so the count drops by one and eMonsterCompose reads 1.
        Assert.Equal(nMonster - 1, GC.current.dictMonster.Count);
        Assert.Equal(1L, GC.GetLong(ValueKey.eMonsterCompose));
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
        // Automatic placement, then save and confirm, close the placement step that opens after
        // the compose.
        Game.Play("call pageDefence.AutoMonsterBatch", "call pageDefence.SaveMonsterBatch", "call PopupMsg.OnYes", "wait 4");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void ASacrificeRaisesTheDemonLord()
    {
        Reward(6);
        Take(CardCmd.eMWCompose);
        // The count and the level are read before the sacrifice, so the test can compare them
        // afterwards.
        int nMonster = GC.current.dictMonster.Count, nLevel = GC.current.dataMW.nLevel;
        Game.Live<ScrollItemCard>().First(c => c.eCardCmd == CardCmd.eMWComposeItem).OnClick();
        Assert.True(pageDefence.obj.goMWComposeConfirm.activeSelf);
        Game.Play("call pageDefence.OnMWComposeConfirm", "wait 5");
        Assert.Equal(nMonster - 1, GC.current.dictMonster.Count);
        Assert.True(GC.current.dataMW.nLevel > nLevel);
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
        Game.Play("call pageDefence.AutoMonsterBatch", "call pageDefence.SaveMonsterBatch", "call PopupMsg.OnYes", "wait 4");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void RewardEquipmentGoesToThePickedMonster()
    {
        Reward(3);
        Take(CardCmd.eEquipment);
        // The equipment waiting to be placed is read before the pick, so Assert.Same can check
        // that this very object arrives.
        PlayerEquipmentData dataEquip = GC.dataTempEquipment;
        var card = Game.Live<ScrollItemCard>().Where(c => c.eCardCmd == CardCmd.eMonEquipmentSet).First(c => c.dataPlayerMonster != GC.current.dataMW);
        card.OnClick();
        // Equipment placement is confirmed through OnMWComposeConfirm.
        Game.Play("call pageDefence.OnMWComposeConfirm", "wait 4");
        Assert.Same(dataEquip, card.dataPlayerMonster.listNewEquipment.Single());
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void AThirdComposePickIsRefused()
    {
        Reward(6);
        Take(CardCmd.eMonCompose);
        // Three candidates are taken so that a third pick can be tried.
        var cards = Game.Live<ScrollItemCard>().Where(c => c.eCardCmd == CardCmd.eMonComposeItem).Take(3).ToList();
        cards[0].OnClick();
        // A single pick leaves the confirm button off.
        Assert.False(pageDefence.obj.btnMonsterComposeConfirm.interactable);
        cards[1].OnClick();
        cards[2].OnClick();
        Assert.Equal(2, pageDefence.obj.listComposeMon.Count);
        // The third card is not marked as clicked, and the list keeps two monsters.
        Assert.False(cards[2].isClick);
        Assert.True(pageDefence.obj.btnMonsterComposeConfirm.interactable);
    }

    [Fact]
    public void TwoRoomsAreExchanged()
    {
        NewRun(() =>
        {
            // Room exchange is bought and unlocked, and an arena is put on the empty area at grid
            // X 1, which leaves an arena and a battle room to swap.
            GC.BuyRebirthStore(ValueKey.eRoomExchange, 1);
            GC.UnlockRebirthStoreItem(ValueKey.eRoomExchange, ValueKey.eRoomExchange);
            GC.current.dictAreaBlueprint.Values.First(a => a.eRoomID == RoomKey.eNone && a.nGridX == 1).eRoomID = RoomKey.eArena;
            pageDefence.obj.RefreshDungeon(true);
        });
        Game.TakeNode(TaskKey.eDungeon);
        Game.Live<ActionCard>().First(c => c.txtName.text == "Room Exchange").OnClick();
        Game.Play("call pageDefence.OnCardSelectSave", "wait 0.5");

        // Only the arena and the battle room are taken, and their room IDs are recorded in the
        // same order.
        var areas = pageDefence.obj.dictArea.Values.Where(a => a.scRoom != null && (a.scRoom.eRoom == RoomKey.eArena || a.scRoom.eRoom == RoomKey.eBattle)).ToList();
        var before = areas.Select(a => GC.GetPlayerAreaData(a.uAreaUID).eRoomID).ToList();
        foreach (var a in areas)
        {
            // Each area is pressed and released one frame apart, and then saved as an exchange
            // pick.
            Input.FeedPress(a.gameObject); Loop.Frame(); Input.FeedRelease(); Loop.Frame();
            Game.Play("call pageDefence.SaveExchangeRoom");
        }
        Game.Play("call pageDefence.StartExchangeRoom", "wait 3");
        // After the swap, the first area holds the second area's room and the second holds the
        // first's.
        Assert.Equal(new[] { before[1], before[0] }, areas.Select(a => GC.GetPlayerAreaData(a.uAreaUID).eRoomID));
        // The monsters are placed again, once, then the day goes on.
        Assert.Equal(UIActionType.eMonsterSet, GC.eDungeonUIType);
        Game.Play("call pageDefence.AutoMonsterBatch", "call pageDefence.SaveMonsterBatch", "call PopupMsg.OnYes", "wait 4");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void AFreePickOfEquipmentGoesToAMonster()
    {
        NewRun();
        Game.Play("call pageDefence.OnFreeSelectItem eEquipment", "wait 0.5");
        // The list's buttons are wired to the detail with their own item, as the scene wires them.
        pageDefence.obj.OnFreeSelectItemDetail(Game.Live<DicItem>().First(d => d.equipmentData != null));
        Game.Play("call pageDefence.GetFreeSelectItem", "wait 0.5");
        // The free pick goes to the compare-and-list screen, where a monster is chosen to receive
        // it.
        Assert.Equal(UIActionType.eCompareAndList, GC.eDungeonUIType);
        var card = Game.Live<ScrollItemCard>().First(c => c.eCardCmd == CardCmd.eMonEquipmentSet && c.dataPlayerMonster != GC.current.dataMW);
        card.OnClick();
        Game.Play("call pageDefence.OnMWComposeConfirm", "wait 4");
        // The picked monster ends with exactly one equipment.
        Assert.Single(card.dataPlayerMonster.listNewEquipment);
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }
}
