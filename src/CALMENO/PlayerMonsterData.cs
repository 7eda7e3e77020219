using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    /// <summary>
    /// A monster the player owns (uID from ValueKey.eMonsterUID), or the demon lord (uID 0).
    /// Derived members are internal so that LitJson, which writes public properties, skips them;
    /// those that need GC are in PlayerDataCalc.cs.
    /// </summary>
    public partial class PlayerMonsterData
    {
        public long uID;
        public short sID;
        public int nGrade;
        public ObscuredInt nLevel = 0;
        public long nNewExp;
        public bool bUpgrade;
        public int nUpgrade;
        public long uBattleArea;
        public int nGetDay;
        public bool isTorture;
        public UnitSkinKey eSkinKey = UnitSkinKey.eNone;
        public List<SkillKey> listSkill = new List<SkillKey>();
        public List<PlayerEquipmentData> listNewEquipment = new List<PlayerEquipmentData>();
        public Dictionary<LevelUpKey, ObscuredInt> dictLevelUp = new Dictionary<LevelUpKey, ObscuredInt>();

        internal byte byGrade { get { return (byte)nGrade; } }

        internal List<PlayerEquipmentData> listEquipment { get { return listNewEquipment; } }

        internal PlayerMonsterData copy
        {
            get
            {
                PlayerMonsterData data = (PlayerMonsterData)MemberwiseClone();
                data.listSkill = new List<SkillKey>(listSkill);
                data.listNewEquipment = listNewEquipment.ConvertAll(e => e.copy);
                data.dictLevelUp = new Dictionary<LevelUpKey, ObscuredInt>(dictLevelUp);
                return data;
            }
        }
    }
}
