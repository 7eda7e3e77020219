namespace CALMENO
{
    /// <summary>
    /// The player's settings, saved apart from the run by SaveManager.
    /// </summary>
    public partial class SaveOption
    {
        public int nLanguage = 0;
        public bool bMute = false;
        public float fBgmVolume = 1f;
        public float fEffectVolume = 1f;
        public bool bShowEffect = true;
        public bool bShowBuffText = true;
        public bool bGentleman = false;
        public bool isAutoMWAtk = false;
        public PowerKey eLastPower = PowerKey.eNone;
    }
}
