namespace CALMENO
{
    /// <summary>
    /// A rebirth trait of a demon lord, gained at rebirth level nLv.
    /// </summary>
    public class MWRebirthCharData
    {
        public MWRebirthKey eID;
        public MawangKey eMawang;
        public string strName;
        public string strDesc;
        public int nLv;
        public float fValue01;
        public float fValue02;
    }
}
