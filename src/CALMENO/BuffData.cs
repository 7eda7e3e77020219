using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A row of the buffs table. strReplace is the tag that descriptions replace by the buff's name.
    /// </summary>
    public class BuffData
    {
        public BuffKey eKey;
        public string strName;
        public string strDesc;
        public string strReplace;
        public bool bBuff;
        public bool bDebuff;
        public float fDiminish;
        public string strIcon;
        public Sprite icon;
    }
}
