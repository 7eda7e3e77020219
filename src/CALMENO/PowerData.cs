using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A row of the demon lord's powers table. sUserID: the demon lord unit that casts it.
    /// </summary>
    public class PowerData
    {
        public PowerKey eKey;
        public string strName;
        public string strDesc;
        public string strReplace;
        public string strEffect;
        public TargetFindType eTarget;
        public short sUserID;
        public int nCost;
        public int nMinLevel;
        public float fAtk;
        public float fDmg;
        public float fValue01;
        public float fValue02;
        public float fValue03;
        public float fValueAtk;
        public BuffKey[] arrBuffKey = new BuffKey[0];
        public int[] arrBuffValue = new int[0];
        public string strSprite;
        public Sprite sprite;
    }
}
