using System.Collections.Generic;

namespace CALMENO
{
    /// <summary>
    /// An equipment item worn by a monster, with the skills it rolled.
    /// </summary>
    public class PlayerEquipmentData
    {
        public short sID;
        public List<SkillKey> listSkill = new List<SkillKey>();

        internal PlayerEquipmentData copy
        {
            get { return new PlayerEquipmentData() { sID = sID, listSkill = new List<SkillKey>(listSkill) }; }
        }
    }
}
