using System.Collections.Generic;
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
        public Race eRace;
        public byte byGrade;
        public byte byShowGrade;
        public bool bEvent;
        public bool bLock;
        public bool bInherit;
        public bool bBeEquip;
        public int nMetal;
        public string strController;
        public List<short> listRecipe = new List<short>();
        public List<SkillKey> listStartSkill = new List<SkillKey>();

        public float fHPBase;
        public float fHPGrow;
        public float fATKBase;
        public float fATKGrow;
        public float fDEFBase;
        public float fDEFGrow;

        public string strIcon;
        public string strSprite;
        public string strSpriteDead;
        public string strPrisoner;
        public string strAtk;
        public string strSymbol;

        public Sprite imgIcon;
        public Sprite imgIdle;
        public Sprite imgDie;
        public Sprite imgPrisoner;
        public Sprite imgAtk;
        public Sprite imgSymbol;

        /// <summary>
        /// A fallen hero (eHeroFallen) fights on the demon lord's side with a monster's stats, so it
        /// is a monster here, not a hero.
        /// </summary>
        public bool isHero
        {
            get
            {
                return eUnitType == UnitType.eHero || eUnitType == UnitType.eHeroGeneral
                    || eUnitType == UnitType.eHeroLegend || eUnitType == UnitType.eHeroSpecial;
            }
        }

        public bool isMonster
        {
            get { return eUnitType == UnitType.eMonster || eUnitType == UnitType.eMonGirl || eUnitType == UnitType.eHeroFallen; }
        }
    }
}
