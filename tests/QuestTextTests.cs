using CALMENO;
using EngineStandIn;
using Xunit;

/// <summary>The title's quest list: each row's difficulty and what it asks.</summary>
public class QuestTextTests
{
    [Fact]
    public void QuestListNamesDifficultyAndCount()
    {
        Game.Boot();
        Game.Play("wait 4", "tap", "wait 3", "call pageTitle.OpenQuest");
        Assert.Contains("txtName: \"[Hard 2] Survive 10 days on difficulty 2.\"", Player.Show());

        // eSurvivalDaysDiffN counts the days on difficulty N (QuestType), and the list shows each row's count in [V1].
        foreach (var data in BData.dictQuest.Values)
        {
            if (data.eType.ToString().StartsWith("eSurvivalDaysDiff"))
                Assert.Equal(data.eType.ToString().Substring("eSurvivalDaysDiff".Length), data.nDifficult.ToString());
            Assert.Contains("[V1]", data.strDesc);
        }
    }
}
