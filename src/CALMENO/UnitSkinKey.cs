namespace CALMENO
{
    /// <summary>
    /// eNone (-1) is no skin, so eIreaWake is 0.
    /// </summary>
    public enum UnitSkinKey
    {
        eNone = -1,
        eIreaWake
    }
}
