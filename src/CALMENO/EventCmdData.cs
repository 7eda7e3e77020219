namespace CALMENO
{
    /// <summary>
    /// The message an event command shows; [V1] is its value.
    /// </summary>
    public class EventCmdData
    {
        public EventCmd eCmd;
        public string strMsg;
    }
}
