namespace CALMENO
{
    /// <summary>
    /// There is no eNone. The first four are the indexes of GC.arrRoomCount: eFight 0, eFunction 1,
    /// eTrap 2, eShrine 3 (GC.GlobalBonus.cs RefreshGlobalBonus), so keep them in this order.
    /// </summary>
    public enum RoomType
    {
        eNone = -1,
        eFight,
        eFunction,
        eTrap,
        eShrine,
        eWildStart
    }
}
