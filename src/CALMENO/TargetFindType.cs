namespace CALMENO
{
    /// <summary>
    /// eNone is -1 for a power with no unit target, so eAlly is 0 and eEnemy is 1.
    /// </summary>
    public enum TargetFindType
    {
        eNone = -1,
        eAlly,
        eEnemy
    }
}
