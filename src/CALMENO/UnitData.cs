using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A row of the units table: heroes, monsters and demon lords. The sprites are set at start
    /// from the sprite names.
    /// </summary>
    public class UnitData
    {
        public short sID;
        public string strName;
        public UnitType eUnitType;

        public string strIcon;
        public string strSprite;
        public string strSpriteDead;
        public string strPrisoner;
        public string strAtk;

        public Sprite imgIcon;
        public Sprite imgIdle;
        public Sprite imgDie;
        public Sprite imgPrisoner;
        public Sprite imgAtk;

        public bool isHero
        {
            get
            {
                return eUnitType == UnitType.eHero || eUnitType == UnitType.eHeroFallen || eUnitType == UnitType.eHeroGeneral
                    || eUnitType == UnitType.eHeroLegend || eUnitType == UnitType.eHeroSpecial;
            }
        }

        public bool isMonster
        {
            get { return eUnitType == UnitType.eMonster || eUnitType == UnitType.eMonGirl; }
        }
    }
}
