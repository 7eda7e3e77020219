namespace CALMENO
{
    /// <summary>
    /// A difficulty level: its tier, the factor it adds and its exp rate.
    /// </summary>
    public class DifficultData
    {
        public int nLevel;
        public DifficultType eType;
        public float fValue;
        public float fExp;
    }
}
