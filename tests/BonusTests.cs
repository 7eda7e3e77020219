using System.Linq;
using CALMENO;
using UnityEngine;
using Xunit;

/// <summary>What the hero upgrades and relics work out in GC.RefreshGlobalBonus, read by the battle at
/// its moments: a power cast, a unit's attack, a trap's hit.</summary>
public class BonusTests
{
    // The first battle of the run, with what the commands take before it, held still (speed 0) once a room fights;
    // the next test's boot sets the speed back.
    static pageDefence ToFight(params string[] arrTake)
    {
        Game.Play(arrTake);
        Game.Play("call GC.RefreshHeroUpgrade", "tap listActionCard", "call ScrollItemCard.OnClick", "wait 3");
        var page = pageDefence.obj;
        for (int i = 0; i < 40 && !page.listAllMonster.Any(m => m.isBattle); i++) Game.Play("wait 0.5");
        Time.timeScale = 0f;
        return page;
    }

    [Fact]
    public void BacklashCostsTheDemonLordAShareOfHerHPOnEachCast()
    {
        Game.ToTree();
        var page = ToFight("call GC.AddHeroUpgrade eHUReduceMWHP");
        Game.Play("call pageDefence.OnReadyPower eWhip");
        for (int i = 0; i < 2; i++)
        {
            GC.fMana = GC.nMaxMana;
            float fHP = page.MWUnit.fCurrentHP;
            Game.Play("tap trAreaGrp");
            Assert.Equal(fHP * (1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUReduceMWHP).fValue), page.MWUnit.fCurrentHP, 3);
        }
    }

    [Fact]
    public void ClumsyMonstersMissAboutOneAttackInTen()
    {
        Game.ToTree();
        var page = ToFight("call GC.AddHeroUpgrade eHUMonAttackMiss");
        Unit monster = page.listAllMonster.First(m => m.isBattle);
        Unit hero = page.listAllHero.First(h => h.nowArea == monster.nowArea && !h.isMoving);
        int Missed() => page.listBattleText.Count(t => t.gameObject.activeSelf && t.damageTxt.text == "MISS");
        int nMiss = Missed();
        for (int i = 0; i < 300; i++)
        {
            hero.fCurrentHP = hero.fFixMaxHP;
            page.OnUnitAction(monster, SkillKey.eAttack);
        }
        // 30 of 300 on average (binomial, sd 5).
        Assert.InRange(Missed() - nMiss, 12, 50);
    }

    [Fact]
    public void TrapWiseHeroesWalkPastAboutOneTrapInFiveAndACriticalDoublesTheHit()
    {
        Game.NewRun();
        DayTests.TakeOffer("trap", EventKey.eStartOption4);
        DayTests.TapArea(DayTests.AreaOf(RoomKey.eNone));
        Game.Play("call pageDefence.OnDungeonRoomSet", "wait 4");
        var page = ToFight("call GC.AddHeroUpgrade eHUHeroTrapIgnore", "call GC.AddRelic eTrapCriticalChance");
        Room trap = page.dictRoom.Values.First(r => r.eType == RoomType.eTrap);
        Unit hero = page.listAllHero.First(h => h.nowArea != null);
        int nHit = 0;
        for (int i = 0; i < 300; i++)
        {
            hero.fCurrentHP = hero.fFixMaxHP;
            // The relic's chance is 1: every hit that lands is doubled.
            float fHit = hero.CalcTakeDamage(trap.fDamage * 2f);
            trap.OnUnitRoomEnter(hero);
            if (hero.fCurrentHP < hero.fFixMaxHP) { nHit++; Assert.Equal(fHit, hero.fFixMaxHP - hero.fCurrentHP, 3); }
        }
        // 60 of 300 ignored on average (binomial, sd 7).
        Assert.InRange(300 - nHit, 30, 95);
    }
}
