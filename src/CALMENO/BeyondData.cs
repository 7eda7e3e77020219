namespace CALMENO
{
    /// <summary>
    /// A row of the beyond table.
    /// </summary>
    public class BeyondData : BeyondTSData
    {
    }
}
