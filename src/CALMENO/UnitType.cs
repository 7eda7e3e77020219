namespace CALMENO
{
    /// <summary>
    /// There is no eNone, so eHero is 0. The hero kinds are 0..4 and the monster kinds 5 and 6;
    /// UnitData.isHero and isMonster test the members one by one, not by range.
    /// </summary>
    public enum UnitType
    {
        eHero,
        eHeroGeneral,
        eHeroSpecial,
        eHeroLegend,
        eHeroFallen,
        eMonster,
        eMonGirl,
        eMawang
    }
}
