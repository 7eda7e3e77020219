using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A row of the unit skins table: sUnitIdx is the unit wearing it.
    /// </summary>
    public class UnitSkinData
    {
        public UnitSkinKey eKey;
        public string strName;
        public short sUnitIdx;
        public UnitSkinType eType;
        public bool bChallenge;
        public string strController;
        public string strIcon;
        public string strIdle;
        public Sprite imgIcon;
        public Sprite imgIdle;
    }
}
