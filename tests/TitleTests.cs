/*
 * The tests drive the title screen through typed commands and read the screen back as text from
 * Player.Show, with Loop giving the scene name, the log and the data path. ToTitle boots a fresh
 * install, lets a setup delegate change static state before the title opens, then scripts the way
 * to the main menu. ToTitleAfterARun extends this with one started run and a restart. The store
 * counts and unlocks live in static fields, so Dispose hands the next test a new SaveData and
 * refreshed game data. Most tests walk the wizard by repeated OnNext calls, so the number of calls
 * reflects which pages the wizard shows for the given unlocks.
 */
using System;
using System.IO;
using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>The title's jobs besides the wizard's next/back: demon lord and skin, battle modes, challenges, and the main menu's popups.</summary>
public class TitleTests : IDisposable
{
    /// <summary>The title's main menu on a fresh install; setup runs before the title opens (what earlier runs left).</summary>
    static void ToTitle(Action setup = null)
    {
        // Setup runs after Boot and before the scripted waits, so the title reads its values when
        // it opens.
        Game.Boot();
        setup?.Invoke();
        Game.Play("wait 4", "tap", "wait 3");
    }

    /// <summary>The store's counts and unlocks are static: the next test starts from an empty save.</summary>
    public void Dispose()
    {
        // xUnit calls Dispose after every test in this class, whether the test passed or failed.
        GC.current = new SaveData();
        BData.RefreshGameData();
    }

    [Fact]
    public void LockedDemonLordIsRefusedAndAnotherStartsTheRun()
    {
        ToTitle();
        // Selecting index 7 and pressing Next must show the locked message and keep the character
        // select open.
        Game.Play("call pageTitle.OnNext", "call pageTitle.SelectMawang 7", "call pageTitle.OnNext");
        Assert.Contains("PopupMsg/textMsg: \"This demon lord is locked.", Player.Show());
        Assert.True(pageTitle.obj.goCharSelect.activeSelf);

        // Index 1 is accepted, and the wizard moves on to the battle mode page.
        Game.Play("call PopupMsg.OnOK", "call pageTitle.SelectMawang 1", "call pageTitle.OnNext");
        Assert.True(pageTitle.obj.goSelectBattleMode.activeSelf);
        // After normal battle, three more Nexts and a wait load the 2_Defence scene with eMWTest2
        // as the demon lord.
        Game.Play("call pageTitle.SelectNormalBattle", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "wait 4");
        Assert.Equal("2_Defence", Loop.sceneName);
        Assert.Equal(MawangKey.eMWTest2, GC.current.eMawang);
        Assert.Contains("textMawangName: \"Elizabeth\"", Player.Show());
    }

    [Fact]
    public void SkinIsBoughtOnlyWithEnoughMaseog()
    {
        ToTitle();
        // With no maseog, buying shows no popup and the skin stays locked, even though its name is
        // previewed.
        Game.Play("call pageTitle.OnNext", "call pageTitle.SelectMawang 7", "call pageTitle.SelectSkin 1", "call pageTitle.OnBuySkin");
        Assert.Contains("txtMWName: \"Awakened Irea\"", Player.Show());
        Assert.DoesNotContain("PopupMsg", Player.Show());
        Assert.DoesNotContain(UnitSkinKey.eIreaWake, GC.current.listUnlockUnitSkin);

        // 30 rebirth levels earn 300 maseog, the skin's pack price.
        GC.nUserRebirthLv = 30;
        Game.Play("call pageTitle.OnBuySkin");
        // With 300 maseog, buying asks for confirmation first. OnYes then spends all of it,
        // unlocks the skin and records the pack key in dictRebirthStore.
        Assert.Contains("PopupMsg/textMsg: \"Buy the Awakened Irea skin for 300", Player.Show());
        Game.Play("call PopupMsg.OnYes");
        Assert.Contains(UnitSkinKey.eIreaWake, GC.current.listUnlockUnitSkin);
        Assert.Equal(0, GC.uMaseog);
        Assert.True(GC.current.dictRebirthStore.ContainsKey(ValueKey.eAwkIreaPackDummy));
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void ChallengeAndUnknownModesAreLockedAtFirst()
    {
        ToTitle();
        // On a fresh install, both modes are refused, each with its own message.
        Game.Play("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectChallengeBattle");
        Assert.Contains("PopupMsg/textMsg: \"Clear difficulty 10 to unlock challenges.\"", Player.Show());
        Game.Play("call PopupMsg.OnOK", "call pageTitle.SelectUnknownBattle");
        Assert.Contains("PopupMsg/textMsg: \"This can't be done right now.\"", Player.Show());
        // No mode chosen: Next stays on the page.
        Game.Play("call PopupMsg.OnOK", "call pageTitle.OnNext");
        Assert.True(pageTitle.obj.goSelectBattleMode.activeSelf);
    }

    [Fact]
    public void ChallengeRunStartsOnTheChosenChallengeAndDifficulty()
    {
        // nClearDiff 10 unlocks challenges. A challenge's normal difficulty is refused until easy
        // is cleared, so the test picks easy.
        ToTitle(() => GC.nClearDiff = 10);
        Game.Play("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectChallengeBattle", "call pageTitle.OnNext",
            "call pageTitle.NextChallenge", "call pageTitle.ViewChallengeBattle", "call PopupChallengeBattle.SelectNormal");
        Assert.Contains("PopupMsg/textMsg: \"Clear the easy difficulty first.\"", Player.Show());
        Game.Play("call PopupMsg.OnOK", "call PopupChallengeBattle.SelectEasy", "call PopupChallengeBattle.SelectChallenge");
        Assert.Contains("textSelectChallengeBattleName: \"Choice\"", Player.Show());
        Game.Play("call pageTitle.OnNext", "wait 4");
        Assert.Equal("2_Defence", Loop.sceneName);
        Assert.Equal(BattleMode.eChallenge, GC.current.eBattleMode);
        // The run starts on eChoiceAB at difficulty 0, the easy level just chosen.
        Assert.Equal(ChallengeBattleKey.eChoiceAB, GC.current.eChallengeBatteKey);
        Assert.Equal(0, GC.current.nChallengeBattleDiff);
    }

    [Fact]
    public void LanguageIsSetAndSaved()
    {
        ToTitle();
        // Index 2 is chosen: the list closes, the entry takes the selection color and
        // SaveOption.json in the data path holds the value.
        Game.Play("call pageTitle.OnclickLanuageButton", "call pageTitle.OnClickLanguage 2");
        Assert.Equal(2, GC.option.nLanguage);
        Assert.False(pageTitle.obj.goLanguageList.activeSelf);
        Assert.Equal(pageTitle.obj.LanguageListSelectColor, pageTitle.obj.ImagelanguageList[2].color);
        Assert.Contains("\"nLanguage\":2", File.ReadAllText(Path.Combine(Loop.dataPath, "SaveOption.json")));
    }

    [Fact]
    public void AttendanceGivesOneStepADay()
    {
        ToTitle();
        Game.Play("call pageTitle.OpenAttend");
        // The first open pays 10 maseog. Reopening on the same day shows the time until the next
        // reward, and only one attendance entry exists.
        Assert.Contains("PopupAttend/textDesc: \"Attendance reward: 10\"", Player.Show());
        Assert.Equal(10, GC.uMaseog);
        Game.Play("key Escape", "call pageTitle.OpenAttend");
        Assert.Contains("PopupAttend/textDesc: \"Next attendance:", Player.Show());
        Assert.Single(GC.current.listAttend);
    }

    [Fact]
    public void RebirthStoreSpendsMaseogAndPaidPacksStayUnpaid()
    {
        // Rebirth level 30 provides 300 maseog to spend in this store.
        ToTitle(() => GC.nUserRebirthLv = 30);
        Game.Play("call pageTitle.OpenRebirthStore");
        // Irea's pack needs one opened pack first.
        Assert.False(PopupRebirthStore.single.listItem[1].btn.interactable);
        // The pack gives one of its items at random: the seed fixes which.
        UnityEngine.Random.InitState(1);
        // Pack 1 costs 100 of the 300, which leaves 200, and it enables the button for Irea's
        // pack.
        Game.Play("call PopupRebirthStore.SelectItem eRebirthPack1", "call PopupRebirthStore.OnBuy");
        Assert.Contains("PopupMsg/textMsg: \"Get : ", Player.Show());
        Assert.Contains("PopupRebirthStore/textMaseog: \"200\"", Player.Show());
        Assert.True(PopupRebirthStore.single.listItem[1].btn.interactable);

        // A paid pack is refused, so no purchase is recorded and maseog stays at 200.
        Game.Play("call PopupMsg.OnOK", "call PopupRebirthStore.SelectItem eOriBoostPack", "call PopupRebirthStore.OnBuy");
        Assert.Contains("PopupMsg/textMsg: \"This can't be done right now.", Player.Show());
        Assert.False(GC.CheckShopPurchase(ShopID.eOriBoostPack));
        Assert.Equal(200, GC.uMaseog);

        // Every item of the rebirth pack adds its page to the wizard, between the battle mode and the difficulty.
        Game.Play("call PopupMsg.OnOK", "key Escape", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext");
        // With the pack's pages inserted, the Next after battle mode does not reach the difficulty
        // page.
        Assert.False(pageTitle.obj.goDifficult.activeSelf);
    }

    [Fact]
    public void QuestRewardIsClaimedOnce()
    {
        // SetLog records 10 for eDaysMaxDiff0 before the title opens, which makes the first
        // survival quest claimable.
        ToTitle(() => GC.SetLog(LogKey.eDaysMaxDiff0, 10));
        Game.Play("call pageTitle.OpenQuest");
        Assert.Contains("PopupQuest/listItem/txtName: \"[Normal] Survive 10 days.\"", Player.Show());
        Game.Play("tap listItem", "call ScrollItemQuest.CompleteQuest");
        // Claiming moves eSurvivalDays to step 1, pays 10 maseog and brings up the 30-day quest
        // next.
        Assert.Equal(1, GC.current.dictQuest[QuestType.eSurvivalDays]);
        Assert.Contains("PopupQuest/textMaseog: \"10\"", Player.Show());
        Assert.Contains("PopupQuest/listItem/txtName: \"[Normal] Survive 30 days.\"", Player.Show());
    }

    /// <summary>The main menu after one run was started and the game restarted.</summary>
    static void ToTitleAfterARun(Action setup, params string[] wizard)
    {
        ToTitle(setup);
        Game.Play("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle");
        // wizard supplies the Next calls and any confirm needed to start the first run.
        // Player.Boot then restarts the game, and the title script runs again.
        Game.Play(wizard);
        Game.Play("wait 4");
        Player.Boot();
        Game.Play("wait 4", "tap", "wait 3");
    }

    [Fact]
    public void MonsterOfTheLastRunIsCarriedOver()
    {
        // Setup reaches level 10, buys pack 1 and unlocks succession. That adds a succession page
        // and a confirm popup to the first run's wizard.
        ToTitleAfterARun(() => { GC.nUserRebirthLv = 10; GC.BuyRebirthStore(ValueKey.eRebirthPack1, 1); GC.UnlockRebirthStoreItem(ValueKey.eRebirthPack1, ValueKey.eSuccessionMon); },
            "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "call PopupBattleConfirm.OnStart");
        Game.Play("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext");
        Assert.Contains("textSuccMonTitle: \"Monster Succession\"", Player.Show());
        // One monster from the last run is picked, which fills the single slot.
        Game.Play("tap listMonsterSucc", "call ScrollItemSuccPlayerMon.OnClick");
        Assert.Contains("textSuccCnt: \"1/1\"", Player.Show());
        Game.Play("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "wait 4");
        Assert.Equal("2_Defence", Loop.sceneName);
        // The new run saves exactly one monster with the value 1.
        Assert.Single(GC.current.dictSaveMonster.Values, n => n == 1);
    }

    [Fact]
    public void BannedMonsterIsSavedForTheRun()
    {
        ToTitle(() => { GC.nUserRebirthLv = 10; GC.BuyRebirthStore(ValueKey.eRebirthPack1, 1); GC.UnlockRebirthStoreItem(ValueKey.eRebirthPack1, ValueKey.eMonsterBan); });
        Game.Play("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext");
        Assert.Contains("textBanCnt: \"Ban (0/1)\"", Player.Show());
        // The ban card's button passes itself, which a typed command can't.
        pageTitle.obj.OnSelectBanItem(pageTitle.obj.listBanItem[0]);
        // SelectBanItem applies the marked card. The count reaches 1/1, and the run stores monster
        // 101 as banned.
        Game.Play("call pageTitle.SelectBanItem");
        Assert.Contains("textBanCnt: \"Ban (1/1)\"", Player.Show());
        Game.Play("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext", "wait 4");
        Assert.Equal(new short[] { 101 }, GC.current.listBanMonster);
    }

    [Fact]
    public void DifficultyStopsAtTheClearedOneAndIsPlayed()
    {
        ToTitle(() => GC.nClearDiff = 2);
        // Three SelectDiff 1 calls stop at Normal 2, the cleared difficulty, and go no higher.
        Game.Play("call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext",
            "call pageTitle.SelectDiff 1", "call pageTitle.SelectDiff 1", "call pageTitle.SelectDiff 1");
        Assert.Contains("textDiffName: \"Normal 2 \"", Player.Show());
        // Editing back down to Normal 1 shows a rebirth EXP preview of 110 %, and the run then
        // starts on difficulty 1.
        Game.Play("call pageTitle.OnNext", "call pageTitle.OnEditDifficult", "call pageTitle.SelectDiff -1", "call pageTitle.OnNext");
        Assert.Contains("textBattlePreviewDifficult: \"Normal 1  (Rebirth EXP 110 %)\"", Player.Show());
        Game.Play("call pageTitle.OnNext", "wait 4");
        Assert.Equal(1, GC.nDifficult);
    }

    [Fact]
    public void EncyclopediaShowsTheMonstersMet()
    {
        // The first run meets a monster, so after the restart the encyclopedia's first item opens
        // as Slime.
        ToTitleAfterARun(null, "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.OnNext");
        Game.Play("call pageTitle.OpenDic", "tap listItem", "call DicItem.OnClick");
        Assert.Contains("PopupDic/textDetailName: \"Slime\"", Player.Show());
        // Switching to tab 2 hides the detail panel.
        Game.Play("key Escape", "call PopupDic.ShowTab 2");
        Assert.False(PopupDic.obj.goDetail.activeSelf);
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
    }

    [Fact]
    public void RecipeBookHidesLockedMaterials()
    {
        ToTitle();
        // Known materials are shown by name, and locked ones as ???.
        Game.Play("call pageTitle.OpenRecipe");
        Assert.Contains("PopupRecipe/listText: \"Slime King = Slime + Goblin\"", Player.Show());
        Assert.Contains("\"Death Knight = ??? + ???\"", Player.Show());
    }
}
