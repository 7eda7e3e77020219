using System.Linq;
using CALMENO;
using EngineStandIn;
using UnityEngine;
using Xunit;

/// <summary>The demon lord's powers cast on a hero in battle, as the Player casts them.</summary>
public class PowerTests : EmptySaveAfterEach
{
    [Fact]
    public void FrostboltOnATappedHeroLeavesTheSlowItsRowGivesTwice()
    {
        Game.ToBattle();
        Game.Play("wait 4", "call pageDefence.OnReadyPower eFrostbolt");
        Unit hero = pageDefence.obj.listAllHero.First(h => h.nowArea != null && !h.isDead);
        // Speed 0 holds the fight still while the click lands.
        Time.timeScale = 0f;
        GC.fMana = GC.nMaxMana;
        long nSlow = hero.GetBuffStack(BuffKey.eSlow);
        Input.FeedPress(hero.gameObject); Loop.Frame(); Input.FeedRelease(); Loop.Frame();
        Assert.DoesNotContain(Loop.log, l => l.Contains("Exception"));
        // Its case adds the row's count, then the row's buffs add it again.
        Assert.Equal(nSlow + 2 * BData.GetPower(PowerKey.eFrostbolt).arrBuffValue[0], hero.GetBuffStack(BuffKey.eSlow));
        // The stacks gained rise over the hero.
        Assert.Contains("textBuff: \"+Slow " + hero.GetBuffStack(BuffKey.eSlow) + "\"", Player.Show());
    }
}
