namespace CALMENO
{
    /// <summary>
    /// An item of the in-run stores: nPrice, plus nInc per purchase; eType is the dealer selling it.
    /// </summary>
    public class ActionStoreData
    {
        public ActionStoreKey eKey;
        public TaskKey eType;
        public int nPrice;
        public int nInc;
    }
}
