namespace CALMENO
{
    /// <summary>
    /// eNone (-1) is no skin, so eIreaWake is 0. Each demon lord's default skin follows, then the beyond skins.
    /// </summary>
    public enum UnitSkinKey
    {
        eNone = -1,
        eIreaWake,
        eLilith,
        eElizabeth,
        eRebecca,
        eEmma,
        eTania,
        eFlorial,
        eMaryelle,
        eIrea,
        eViper,
        eIreaBeyond
    }
}
