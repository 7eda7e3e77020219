/*
 * Holds one skill's table row as public fields that other code reads directly. The buff arrays run
 * in parallel by index, so arrBuffKey[i] goes with arrBuffValue[i] and arrBuffAtkFac[i], and the
 * start-buff arrays pair the same way. Every array and list starts empty, so loops over a row with
 * no buffs run zero times.
 */
using System.Collections.Generic;

namespace CALMENO
{
    /// <summary>
    /// A row of the skills table. bHero/bMonster: which side can learn it when bLearn.
    /// </summary>
    public class SkillData
    {
        public SkillKey eID;
        public string strName;
        public string strDesc;
        public SkillType eType;
        public TargetFindType eTarget;
        public int nGrade;
        public int nCooldown;
        public int nCharge;
        public int nRepeat;
        public bool bLearn;
        public bool bHero;
        public bool bMonster;
        public float fDamage;
        public float fHeal;
        public float fAtkFac;
        public float fV1LvFac;
        public float fValue01;
        public float fValue02;
        public float fValueAtk;
        public BuffKey[] arrBuffKey = new BuffKey[0];
        public int[] arrBuffValue = new int[0];
        public float[] arrBuffAtkFac = new float[0];
        /// <summary>
        /// GC.CalcBaseStat adds start buffs of kind attack, defence or HP straight into base stats
        /// and ignores other kinds there.
        /// </summary>
        public BuffKey[] arrStartBuffKey = new BuffKey[0];
        public int[] arrStartBuffValue = new int[0];
        public float[] arrStartBuffAtkFac = new float[0];
        public List<BuffKey> listImmuneBuff = new List<BuffKey>();
        public List<BuffKey> listRemoveBuff = new List<BuffKey>();
    }
}
