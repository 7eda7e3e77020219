using System.Linq;
using CALMENO;
using Xunit;

/// <summary>The Player's reach: the N-th item of a name, the tapped item handed to a call, a greyed button.</summary>
public class PlayerTests : EmptySaveAfterEach
{
    [Fact]
    public void TapNReachesTheNthItemAndAGreyedItemTakesNoCall()
    {
        Game.Boot();
        // The store's rows: the template, then its clones; the third is the Origin Boost Pack.
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OpenRebirthStore", "tap listItem(Clone) 2", "call ScrollItemMaseogStore.OnClick");
        Assert.Contains("PopupRebirthStore/textName: \"Origin Boost Pack\"", Player.Show());
        // Irea's pack stays locked until a pack is opened: its button takes no click.
        Game.Play("tap listItem(Clone)", "call ScrollItemMaseogStore.OnClick");
        Assert.Contains("PopupRebirthStore/textName: \"Origin Boost Pack\"", Player.Show());
    }

    [Fact]
    public void ACallTakesTheTappedBanCard()
    {
        Game.Boot();
        GC.BuyRebirthStore(ValueKey.eRebirthPack1, 1);
        GC.UnlockRebirthStoreItem(ValueKey.eRebirthPack1, ValueKey.eMonsterBan);
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext",
            "tap listBanItem(Clone) 2", "call pageTitle.OnSelectBanItem", "call pageTitle.SelectBanItem");
        Assert.Contains("textBanCnt: \"Ban (1/1)\"", Player.Show());
        // The third card is the banned one.
        var items = pageTitle.obj.listBanItem.Where(d => d.gameObject.activeInHierarchy).ToList();
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, items.Count).Where(i => items[i].Frame.sprite.name == "ban_frame"));
    }
}
