using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    /// <summary>
    /// An upgrade the heroes gained on day nStartDay (uID from ValueKey.eHeroUpgradeUID).
    /// </summary>
    public class PlayerHeroUpgradeData
    {
        public long uID;
        public HeroUpgradeKey eKey = HeroUpgradeKey.eNone;
        public ObscuredInt nStartDay = 0;
    }
}
