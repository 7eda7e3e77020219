/*
 * Checks BData's loaded tables: grade filters for monsters, heroes and rooms, weighted random
 * grade draws, and the skin price read from the pack that sells it.
 */
using System.Linq;
using CALMENO;
using Xunit;

public class DataTests
{
    public DataTests()
    {
        // xUnit creates a new instance for each test, so the data is loaded again before every
        // test.
        BData.LoadData();
    }

    [Fact]
    public void ByGradeKeepsToTheRangeAndLeavesOutEventAndRecipeUnits()
    {
        var list = BData.GetMonsterByGrade(1, 2);
        Assert.NotEmpty(list);
        Assert.All(list, u => Assert.True(u.isMonster && u.byGrade >= 1 && u.byGrade <= 2 && !u.bEvent && u.listRecipe.Count == 0));
        Assert.DoesNotContain(BData.GetUnit(201), list);

        Assert.All(BData.GetHeroByGrade(TaskKey.eGeneralBattle), u => Assert.True(u.isHero && u.byGrade <= 2));
        Assert.All(BData.GetHeroByGrade(TaskKey.eSpecialBattle), u => Assert.True(u.isHero && u.byGrade >= 2));
        Assert.All(BData.GetRoomByGrade(0), r => Assert.True(r.byGrade == 0 && r.eRoomType != RoomType.eShrine && !r.bEvent));
        // Grades 0 to 2 together must offer at least five rooms.
        Assert.True(BData.GetRoomByGrade(0).Count + BData.GetRoomByGrade(1).Count + BData.GetRoomByGrade(2).Count >= 5);
    }

    [Fact]
    public void RandomGradeIsOneOfTheGivenGradesByTheirWeights()
    {
        UnityEngine.Random.InitState(7);
        // With weights of 100 and 10, about 2000 × 10 / 110 ≈ 182 of the draws should be grade 2,
        // which sits well inside the range 100 to 300.
        var draws = Enumerable.Range(0, 2000).Select(i => BData.GetRandomGrade(new[] { 0, 2 })).ToList();
        Assert.DoesNotContain((byte)1, draws);
        // Grade 0 weighs 100 against grade 2's 10.
        Assert.InRange(draws.Count(g => g == 2), 100, 300);

        // Grade 0 gets a weight of 0 here, so drawing from grades 0, 1 and 2 can never return 0.
        BData.aryRoomGradeRate = new[] { 0, 35, 10, 3, 1 };
        Assert.DoesNotContain((byte)0, Enumerable.Range(0, 200).Select(i => BData.GetRandomRoomGrade(new System.Collections.Generic.List<int> { 0, 1, 2 })));
    }

    [Fact]
    public void SkinPriceIsTheCostOfThePackSellingIt()
    {
        Assert.Equal(ValueKey.eIreaWake, BData.GetRebirthStoreSkinIitem(UnitSkinKey.eIreaWake));
        Assert.Equal(BData.GetRebirthStorePackData(ValueKey.eAwkIreaPack).nCost, BData.GetSkinPrice(UnitSkinKey.eIreaWake));
        // A skin with no key costs nothing.
        Assert.Equal(0, BData.GetSkinPrice(UnitSkinKey.eNone));
    }
}
