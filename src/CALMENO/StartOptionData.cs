namespace CALMENO
{
    /// <summary>
    /// A step of the run's start options, shaped as an event; nRate > 0: it can open the options.
    /// </summary>
    public class StartOptionData : EventData
    {
        public int nRate;
    }
}
