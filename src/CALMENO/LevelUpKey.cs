namespace CALMENO
{
    /// <summary>
    /// eNone (-1) puts eLVHP1 at 0. Each stat has four tiers in a row: HP 0..3, ATK 4..7, DEF
    /// 8..11, SKILL 12..15.
    /// </summary>
    public enum LevelUpKey
    {
        eNone = -1,
        eLVHP1,
        eLVHP2,
        eLVHP3,
        eLVHP4,
        eLVATK1,
        eLVATK2,
        eLVATK3,
        eLVATK4,
        eLVDEF1,
        eLVDEF2,
        eLVDEF3,
        eLVDEF4,
        eLVSKILL1,
        eLVSKILL2,
        eLVSKILL3,
        eLVSKILL4
    }
}
