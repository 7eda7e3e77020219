using System.Collections.Generic;

namespace CALMENO
{
    /// <summary>
    /// A row of the demon lords table: the unit it plays (sMonID), its powers and skins.
    /// </summary>
    public class MawangData
    {
        public MawangKey eID;
        public string strName;
        public short sMonID;
        public UnitSkinKey eDefSkinKey = UnitSkinKey.eNone;
        public List<PowerKey> listPower = new List<PowerKey>();
        public List<List<BeyondTSKey>> listBeyondTS = new List<List<BeyondTSKey>>();
        public List<UnitSkinKey> listSaleSkin = new List<UnitSkinKey>();
        public List<UnitSkinKey> listNoneSaleSkin = new List<UnitSkinKey>();
        public List<UnitSkinKey> listPreviewSkin = new List<UnitSkinKey>();
    }
}
