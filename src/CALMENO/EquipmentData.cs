/*
 * Filled from JSON by BData and keyed by sID, with sprite resolved from strSprite at load. byGrade
 * 3 and up puts a row in the rare lists, while bEvent and bLock keep rows out of the unlock lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A row of the equipment table.
    /// </summary>
    public class EquipmentData
    {
        public short sID;
        public string strName;
        public byte byGrade;
        public bool bEvent;
        public bool bLock;
        public int nHP;
        public int nAttack;
        public int nDefence;
        public SkillKey skill;
        public List<SkillKey> listSkill = new List<SkillKey>();
        public short sOriginMonID;
        public string strSprite;
        public Sprite sprite;
    }
}
