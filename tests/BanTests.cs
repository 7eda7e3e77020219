using System.Collections.Generic;
using System.Linq;
using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>Bans: what the title's ban pages list, and what they and a held relic leave out of the run.</summary>
public class BanTests : EmptySaveAfterEach
{
    [Fact]
    public void BansAndAHeldRelicStayOutOfTheRunsDraws()
    {
        // The last set-up's bans: the grade 0 monsters with Kobold and Harpy, five rooms and five relics.
        Game.NewRun(() =>
        {
            GC.current.listBanMonster = new List<short> { 101, 104, 1, 4, 5 };
            GC.current.listBanRoom = new List<RoomKey> { RoomKey.eArena, RoomKey.eGiant, RoomKey.eLounge, RoomKey.eFlameBlossom, RoomKey.eGarden };
            GC.current.listBanRelic = new List<RelicKey> { RelicKey.eTransDeed, RelicKey.eWetPurse, RelicKey.eOldPicture, RelicKey.eBlackBox, RelicKey.eGuideMap };
        });
        pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(EventKey.eStartOption3) });
        Game.Play("tap listEventItem", "call EventDistItem.OnSelect", "wait 3");
        RelicKey eHeld = GC.current.dictRelic.Keys.Single();
        for (int i = 0; i < 20; i++)
        {
            Assert.DoesNotContain(GC.sRandomMonster, GC.current.listBanMonster);
            Assert.Empty(GC.listRandomRoom.Intersect(GC.current.listBanRoom));
            Assert.Empty(GC.listRandomRelic.Intersect(GC.current.listBanRelic.Append(eHeld)));
        }
    }

    [Fact]
    public void TheUnlockedMonsterBanPageListsNoDemonLord()
    {
        // Irea unlocked by a challenge, the Wyvern by a run.
        Game.Boot();
        GC.current.listUnlockUnit = new List<short> { 1008, 30 };
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext");
        string strShow = Player.Show();
        Assert.Contains("textName: \"Wyvern\"", strShow);
        Assert.DoesNotContain("textName: \"Irea\"", strShow);
    }

    [Fact]
    public void TheBloodPortalsBanPageShowsRightAfterItsBuy()
    {
        // The Function Pack's other items already bought, and the stones for the last.
        Game.Boot();
        GC.nUserRebirthLv = 50;
        GC.BuyRebirthStore(ValueKey.eFunctionPack, 4);
        foreach (ValueKey eItem in new[] { ValueKey.eRoomExchange, ValueKey.eAutoPower, ValueKey.eAddFortuneteller, ValueKey.eBattleSpeedx3 })
            GC.UnlockRebirthStoreItem(ValueKey.eFunctionPack, eItem);
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OpenRebirthStore", "call PopupRebirthStore.SelectItem eFunctionPack",
            "call PopupRebirthStore.OnBuy", "call PopupMsg.OnOK", "key Escape",
            "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext");
        Assert.True(GC.CheckBuyRebirthStoreItem(ValueKey.eUnlockBloodPortal));
        Assert.Contains("listBanItem/textName: \"Blood Portal\"", Player.Show());
    }
}
