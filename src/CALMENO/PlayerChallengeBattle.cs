namespace CALMENO
{
    /// <summary>
    /// Clears of a challenge battle, counted per difficulty.
    /// </summary>
    public class PlayerChallengeBattle
    {
        public ChallengeBattleKey eKey = ChallengeBattleKey.eNone;
        public int nEasyClear;
        public int nNormalClear;
        public int nHardClear;
        public int nLegendClear;
    }
}
