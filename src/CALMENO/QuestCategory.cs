/*
 * Three quest categories numbered 0 to 2, with eNone at -1.
 */
namespace CALMENO
{
    public enum QuestCategory
    {
        eNone = -1,
        eTutorial,
        eMission,
        eAchievement
    }
}
