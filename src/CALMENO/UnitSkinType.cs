namespace CALMENO
{
    /// <summary>
    /// eNone is 0 here, not -1, so a skin whose row gives no type is a plain one; only eBeyond
    /// skins play the beyond animation (Unit.SetUnit).
    /// </summary>
    public enum UnitSkinType
    {
        eNone,
        eBeyond
    }
}
