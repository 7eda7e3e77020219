namespace CALMENO
{
    /// <summary>
    /// A beyond trait: up to nMax points, fValue per point.
    /// </summary>
    public class BeyondTSData
    {
        public BeyondTSKey eKey;
        public string strName;
        public string strDesc;
        public bool bPercent;
        public float fValue;
        public int nMax;
    }
}
