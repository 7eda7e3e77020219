using System.Linq;
using CALMENO;
using Xunit;

/// <summary>A demon lord's rebirth trait and a difficulty level, played in a run's first battle.</summary>
public class TraitTests : EmptySaveAfterEach
{
    [Fact]
    public void LilithsRoomTraitGivesHerWholeMirrorStacksWhenAHeroEnters()
    {
        // Lilith reborn to level 10 holds her traits up to the one of her room.
        Game.NewRun(() => GC.GetMWRebirthData(MawangKey.eMWTest).nRebirthLv = 9);
        Game.FirstBattle();
        Unit mw = pageDefence.obj.MWUnit;
        for (int i = 0; i < 80 && mw.GetBuffStack(BuffKey.eMirror) == 0 && GC.eDungeonUIType == UIActionType.eBattle; i++) Game.Play("wait 0.5");
        // Two stacks for each hero that entered (heroes may come in together within a wait); 0.2 rounded to none before.
        Assert.InRange(mw.GetBuffStack(BuffKey.eMirror), 2, 2 * pageDefence.obj.listAllHero.Count);
    }

    [Fact]
    public void HeroesOnNormal5LearnOneMoreSkill()
    {
        Game.Boot();
        GC.nClearDiff = 5;
        UnityEngine.Random.InitState(7);
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OnNext", "call pageTitle.OnNext", "call pageTitle.SelectNormalBattle",
            "call pageTitle.OnNext", "call pageTitle.SelectDiff 5", "call pageTitle.OnNext", "wait 1", "call pageTitle.OnNext", "wait 4");
        Assert.Equal(5, GC.nDifficult);
        Game.FirstBattle();
        Assert.NotEmpty(pageDefence.obj.listAllHero);
        Assert.All(pageDefence.obj.listAllHero, h => Assert.Equal(BData.GetUnit(h.sUnitID).listStartSkill.Count + 1, h.listSkill.Count));
    }
}
