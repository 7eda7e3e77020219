namespace CALMENO
{
    /// <summary>
    /// A monster egg.
    /// </summary>
    public class EggData
    {
        public int nIdx;
        public string strName;
        public string strDesc;
    }
}
