namespace CALMENO
{
    /// <summary>
    /// There is no eNone, so a skill row without a type reads as ePlayerSelf (0), a passive skill
    /// that Unit puts in none of its trigger lists.
    /// </summary>
    public enum SkillType
    {
        ePlayerSelf,
        eAttack,
        eDeal,
        eDmgNDeal,
        eDead,
        eDungeonDead,
        eDungeonVisit,
        eImmune
    }
}
