using System.Linq;
using CALMENO;
using Xunit;

/// <summary>Books read at a dungeon node's "Read" card, and what the next battle makes of them.</summary>
public class BookTests : EmptySaveAfterEach
{
    [Fact]
    public void ChemiBioWeaponLowersTheNextHeroesHPByAFraction()
    {
        Game.ToNode(TaskKey.eDungeon);
        // Two of its three reads done before; the Read card gives the last.
        GC.AddBook(BookKey.eChemiBioWeapon1, 2);
        Game.Live<ActionCard>().First(c => c.txtName.text == "Read").OnClick();
        Game.Play("call pageDefence.OnCardSelectSave", "wait 0.5");
        Game.Live<ScrollItemCard>().First(c => c.txtName.text == BData.GetBook(BookKey.eChemiBioWeapon1).strName).OnClick();
        Game.Play("call pageDefence.OnCardSelectSave", "wait 3");
        Game.TakeNode(TaskKey.eGeneralBattle);
        Unit hero = pageDefence.obj.listAllHero.First();
        float fHP = hero.fFixMaxHP;

        // The same hero without the book.
        GC.current.dictBook.Remove(BookKey.eChemiBioWeapon1);
        GC.RefreshGlobalBonus();
        hero.GetStat();
        hero.RefreshStat();
        Assert.InRange(fHP, 1f, hero.fFixMaxHP - 1f);
    }
}
