namespace CALMENO
{
    /// <summary>
    /// A level-up choice of the demon lord; nRate weighs the draw.
    /// </summary>
    public class LevelUpData
    {
        public LevelUpKey eKey;
        public string strName;
        public string strDesc;
        public float fValue;
        public int nRate;
    }
}
