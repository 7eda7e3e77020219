namespace CALMENO
{
    /// <summary>
    /// A hero killed in the day's battle.
    /// </summary>
    public class KillData
    {
        public short sID;
    }
}
