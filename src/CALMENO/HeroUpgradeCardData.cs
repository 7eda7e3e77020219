/*
 * Read by BData keyed by eKey, with icon resolved from strIcon at load; BData.GetHeroUpgradeData
 * returns null for a key the table lacks.
 */
using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A hero upgrade card.
    /// </summary>
    public class HeroUpgradeCardData
    {
        public HeroUpgradeKey eKey;
        public string strName;
        public string strDesc;
        public bool bActive;
        public HeroUpgradeCmd eCmd;
        public BuffInvoke eInvokeType;
        public UnitType eUserType;
        public BuffKey eBuffkey;
        public BuffKey eBuffIcon;
        public float fValue;
        public int nBonus;
        public int nStep;
        public string strIcon;
        public Sprite icon;
    }
}
