/*
 * Picks language 1 on the title and checks that the difficulty name and the locked-challenge popup
 * change. It then boots the Player again on the same data, where the start screen must still use
 * language 1, and picks 0 to bring back the English popup.
 */
using EngineStandIn;
using Xunit;

/// <summary>The language picked on the title: the strings table every text is read from.</summary>
public class LanguageTests
{
    [Fact]
    public void LanguageOneTurnsTheTextsJapaneseAcrossARestartAndZeroBringsEnglishBack()
    {
        Game.Boot();
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle", "call pageTitle.OnNext");
        Game.Play("call pageTitle.OnclickLanuageButton", "call pageTitle.OnClickLanguage 1", "call pageTitle.SelectChallengeBattle");
        // Difficulty 10 is not cleared here, so SelectChallengeBattle opens the popup checked
        // below.
        Assert.Contains("textDiffName: \"ノーマル 0 \"", Player.Show());
        Assert.Contains("PopupMsg/textMsg: \"難易度10をクリアするとチャレンジが解放されます。\"", Player.Show());

        Player.Boot();
        Game.Play("wait 4");
        Assert.Contains("pageStart/textStart: \"タップしてスタート\"", Player.Show());
        Game.Play("tap", "wait 3", "call pageTitle.OnclickLanuageButton", "call pageTitle.OnClickLanguage 0", "call pageTitle.SelectChallengeBattle");
        Assert.Contains("PopupMsg/textMsg: \"Clear difficulty 10 to unlock challenges.\"", Player.Show());
    }
}
