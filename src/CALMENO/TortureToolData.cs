using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A torture tool: fValue mental damage at full effect, nDay days; the effect on a hero is nEffect, +2 on a weak race, less for high grades.
    /// </summary>
    public class TortureToolData
    {
        public TortureToolKey eKey;
        public string strName;
        public string strDesc;
        public bool bBasic;
        public float fValue;
        public int nDay;
        public int nEffect;
        public List<Race> listWeakRace = new List<Race>();
        public string[] arrEffectDesc = new string[0];
        public string strIcon;
        public Sprite icon;
    }
}
