namespace CALMENO
{
    /// <summary>
    /// A book the player holds: nTotalReadCnt reads toward the current volume, nReadClearCnt
    /// volumes finished.
    /// </summary>
    public partial class PlayerBookData
    {
        public BookKey eKey = BookKey.eNone;
        public int nTotalReadCnt;
        public int nReadClearCnt;
    }
}
