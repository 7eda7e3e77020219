namespace CALMENO
{
    /// <summary>
    /// eNone is 0 here, not -1, so an action card whose row gives no type is a main card; only
    /// eSub cards are left out of the random action tree (GC.ActionTree SetActionTree).
    /// </summary>
    public enum TaskType
    {
        eNone,
        eSub
    }
}
