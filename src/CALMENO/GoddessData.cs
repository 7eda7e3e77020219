namespace CALMENO
{
    /// <summary>
    /// A goddess blessing of the heroes: fBaseValue + fGrowValue per five boss battles.
    /// </summary>
    public class GoddessData
    {
        public GoddessType eType;
        public string strDesc;
        public bool bRepeat;
        public float fBaseValue;
        public float fGrowValue;
    }
}
