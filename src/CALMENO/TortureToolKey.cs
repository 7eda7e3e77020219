namespace CALMENO
{
    /// <summary>
    /// eNone (-1) means no tool chosen, so the twelve tools run 0 (ePain) to 11 (eAnnihilate).
    /// </summary>
    public enum TortureToolKey
    {
        eNone = -1,
        ePain,
        eTickle,
        eWhisper,
        eHungry,
        eLonely,
        eFear,
        eHumiliate,
        eAngry,
        eGreed,
        eTentacle,
        eFeedback,
        eAnnihilate
    }
}
