using System.Collections.Generic;
using System.Linq;
using CALMENO;
using EngineStandIn;
using UnityEngine;
using Xunit;

/// <summary>Demon-lord powers, the dungeon info, tutorials, messages, the review prompt and the cloud
/// save gates, played as the Player plays them.</summary>
public class MiscTests
{
    // The start offer of gold or a relic, then the first node of the action tree (a battle).
    static pageDefence ToBattle()
    {
        Game.ToBattle();
        return pageDefence.obj;
    }

    [Fact]
    public void WhipOnATappedHeroSpendsManaAndHitsIt()
    {
        var page = ToBattle();
        Game.Play("wait 4", "call pageDefence.OnReadyPower eWhip");
        Unit hero = page.listAllHero.First(h => h.nowArea != null && !h.isDead);
        // Speed 0 holds the fight (and the mana) still while the click lands.
        Time.timeScale = 0f;
        float fHP = hero.fCurrentHP, fMana = GC.fMana;
        Input.FeedPress(hero.gameObject); Loop.Frame(); Input.FeedRelease(); Loop.Frame();
        Assert.Equal(fMana - GC.GetPowerCost(PowerKey.eWhip), GC.fMana);
        Assert.True(hero.fCurrentHP < fHP);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void ABackgroundClickWhipsOneHeroOnlyWhenManaAllows()
    {
        var page = ToBattle();
        Game.Play("wait 4", "call pageDefence.OnReadyPower eWhip");
        Time.timeScale = 0f;
        float[] HP() => page.listAllHero.Select(h => h.fCurrentHP).ToArray();
        float[] arrHP = HP();
        GC.fMana = GC.GetPowerCost(PowerKey.eWhip) - 1;
        Game.Play("tap trAreaGrp");
        Assert.Equal(GC.GetPowerCost(PowerKey.eWhip) - 1, GC.fMana);
        Assert.Equal(arrHP, HP());
        GC.fMana = GC.nMaxMana;
        Game.Play("tap trAreaGrp");
        Assert.Equal(GC.nMaxMana - GC.GetPowerCost(PowerKey.eWhip), GC.fMana);
        Assert.Equal(1, HP().Zip(arrHP, (a, b) => a < b).Count(b => b));
    }

    [Fact]
    public void FifthMessageWaitsForAFreeBoxAndAllCloseClearsThem()
    {
        Game.NewRun();
        var page = pageDefence.obj;
        string[] arrName = { "Apple", "Spanner", "Wet Purse", "Old Picture", "Guide Map" };
        foreach (var strName in arrName) page.SetMessageBox(ItemType.eRelic, strName, "get");
        Game.Play("wait 2");
        // Four boxes; the fifth waits in GC.listWaitMessage until the first box closes.
        Assert.All(page.listMessageBox, b => Assert.True(b.gameObject.activeSelf));
        Assert.Equal("Guide Map", Assert.Single(GC.listWaitMessage).strName);
        Game.Play("wait 3");
        Assert.Empty(GC.listWaitMessage);
        Assert.Contains("Relic 'Guide Map'", Player.Show());
        Game.Play("call ScrollItemMessageBox.AllClose", "wait 1");
        Assert.All(page.listMessageBox, b => Assert.False(b.gameObject.activeSelf));
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void DungeonInfoShowsTheSummaryThenRoomAndDemonLordDetails()
    {
        Game.ToTree();
        var page = pageDefence.obj;
        Game.Play("call pageDefence.CallDungeonInfo", "wait 1");
        Assert.Contains("PopupDungeonInfo/textRoom: \"Room : ", Player.Show());
        Assert.Equal(UIActionType.eShowDungeonInfo, GC.eDungeonUIType);
        // The summary closes; the page has focus, so a tap on a monster shows its room's detail ...
        Game.Play("call PopupDungeonInfo.OnClose");
        Unit mon = page.listAllUnit.First(u => !u.isMW);
        Input.FeedPress(mon.gameObject); Loop.Frame(); Input.FeedRelease(); Loop.Frame();
        Assert.True(page.goDungeonInfoDetail.activeSelf);
        Assert.Equal(BData.GetRoom(GC.GetPlayerAreaData(mon.nowArea.uAreaUID).eRoomID).strName, page.itemDungeonInfoMainArea.txtName.text);
        // ... Escape closes the detail, a tap on the demon lord shows him.
        Game.Play("key Escape");
        Assert.False(page.goDungeonInfoDetail.activeSelf);
        Input.FeedPress(page.MWUnit.gameObject); Loop.Frame(); Input.FeedRelease(); Loop.Frame();
        Assert.Equal("Lilith", page.itemDungeonInfoMainArea.txtName.text);
        // The dungeon button again goes back to the action tree.
        Game.Play("call pageDefence.CallDungeonInfo", "wait 0.5");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.Empty(UIMgr.listPage);
        Assert.True(page.actionTreeCanvas.gameObject.activeSelf);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void CloudSaveAndLoadRefuseWithoutSignIn()
    {
        Game.NewRun();
        Assert.False(GPGSMgr.isLogin);
        // A game over saves to the cloud: not signed in, nothing is uploaded.
        Game.Play("call pageDefence.GameOver", "wait 1");
        Assert.Null(SaveManager.cloudData);

        // A cloud copy of a signed-in account: both gates refuse it to the empty login, and the
        // load leaves the device's run as it was.
        var cloud = SaveManager.FromJson<SaveData>(SaveManager.ToJson(GC.current));
        cloud.strAccountID = GC.current.strAccountID = "player@mail.example";
        SaveManager.cloudData = cloud;
        try
        {
            SaveData current = GC.current;
            GPGSMgr.single.CloudLoad();
            Assert.Same(current, GC.current);
            Assert.False(GC.CheckCloudLoadTerms());
            Assert.False(GC.CheckCloudSaveTerms());
            Assert.Contains("PopupMsg/textMsg: \"This save belongs to a different account.", Player.Show());
        }
        finally { SaveManager.cloudData = null; }
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheFallenHeroTutorialShowsOnTheFirstPrisonerCardOnly()
    {
        Game.NewRun();
        pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(EventKey.eStartOption1) });
        Game.Play("tap listEventItem", "call EventDistItem.OnSelect", "wait 6");
        var page = pageDefence.obj;
        // A battle reward's cards; a prison with room for one would offer a prisoner among them.
        GC.listCardSelector.Clear();
        GC.listCardSelector.Add("eRelic,3");
        page.SettingUI(UIActionType.eCardSelector);
        Game.Play("wait 1");
        ScrollItemCard card = Loop.AllObjects().First(g => g.activeInHierarchy && g.name == "CardItem(Clone)").GetComponent<ScrollItemCard>();
        card.InitPrisonerCard(CardCmd.ePrisoner, BData.dictUnit.Values.First(u => u.eUnitType == UnitType.eHero).sID);

        Game.Play("tap CardItem(Clone)", "call ScrollItemCard.OnClick");
        Assert.True(page.goTutorial.activeSelf);
        Assert.Equal("Fallen Hero", page.textTitle.text);
        Game.Play("call pageDefence.OnClickTutorialNextButton");
        Assert.Equal("prisonertuto02", page.imgTutorial.sprite.name);
        Game.Play("call pageDefence.OnClickTutorialNextButton");
        Assert.False(page.goTutorial.activeSelf);
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("TutorialCorruptedHero", 0));

        // Deselected and taken again: the tutorial is not shown a second time.
        Game.Play("tap CardItem(Clone)", "call ScrollItemCard.OnClick", "tap CardItem(Clone)", "call ScrollItemCard.OnClick");
        Assert.False(page.goTutorial.activeSelf);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void AfterDayTwentyTheReviewIsAskedOnceAndYesOnlyLogsTheStorePage()
    {
        Game.NewRun();
        pageDefence.obj.InitStartOptionEvnet(new List<StartOptionData> { BData.GetStartOption(EventKey.eStartOption1) });
        Game.Play("tap listEventItem", "call EventDistItem.OnSelect", "wait 6");
        GC.current.nDay = 21;
        GC.listCardSelector.Clear();
        GC.listCardSelector.Add("eRelic,3");
        pageDefence.obj.SettingUI(UIActionType.eCardSelector);
        Game.Play("wait 1", "call pageDefence.OnCardSelectSkip", "wait 3");
        Assert.Contains("PopupMsg/textMsg: \"Enjoying the game? Would you like to leave a review?\"", Player.Show());
        Game.Play("call PopupMsg.OnYes");
        // The store page is only named to the engine: the stand-in logs it, nothing is opened.
        Assert.Contains("open URL market://details?id=" + Application.identifier, Loop.log);
        Assert.Empty(UIMgr.listPage);
        Assert.True(GC.GetBool(ValueKey.eReview));
        // The next return to the tree asks no more.
        GC.listCardSelector.Clear();
        GC.listCardSelector.Add("eRelic,3");
        pageDefence.obj.SettingUI(UIActionType.eCardSelector);
        Game.Play("wait 1", "call pageDefence.OnCardSelectSkip", "wait 3");
        Assert.Equal(UIActionType.eActionCardTree, GC.eDungeonUIType);
        Assert.Empty(UIMgr.listPage);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }
}
