namespace CALMENO
{
    /// <summary>
    /// eNone (-1) puts eLVHP1 at 0. Each stat's tiers sit in a row, because GC.CalcBaseStat loops
    /// from tier 1 to the last tier: HP 0..3, ATK 4..10, DEF 11..21. eStat_MagicAttack (22) and
    /// eStat_MagicAttackDriven (27) enclose the four SKILL tiers (23..26); LevelUpPlayerMonster
    /// teaches a skill for every key from one to the other.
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
        eLVATK5,
        eLVATK6,
        eLVATK7,
        eLVDEF1,
        eLVDEF2,
        eLVDEF3,
        eLVDEF4,
        eLVDEF5,
        eLVDEF6,
        eLVDEF7,
        eLVDEF8,
        eLVDEF9,
        eLVDEF10,
        eLVDEF11,
        eStat_MagicAttack,
        eLVSKILL1,
        eLVSKILL2,
        eLVSKILL3,
        eLVSKILL4,
        eStat_MagicAttackDriven
    }
}
