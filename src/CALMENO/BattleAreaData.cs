using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    /// <summary>
    /// An area's values for the day's battle: the room's own values (from its PlayerAreaData) and
    /// the bonuses its neighbours give. Rates multiply, so they start at 1; bonuses start at 0.
    /// </summary>
    public class BattleAreaData
    {
        public long uID;
        public RoomKey eRoomID = RoomKey.eNone;
        public int nLevel;
        public bool bUpgrade;
        public int nUpgrade;
        public ObscuredFloat fValue1 = 0f;
        public ObscuredFloat fValue2 = 0f;
        public float fDamage;
        public BuffKey[] arrBuffKey = new BuffKey[0];
        public int[] arrBuffValue = new int[0];

        public float fMonsterAtkBonus;
        public float fMonsterDefBonus;
        public float fMonsterHPBonus;
        public float fMonsterAtkBonusRate = 1f;
        public float fMonsterAtkBonusRate2 = 1f;
        public float fMonsterDefBonusRate = 1f;
        public float fMonsterHPBonusRate = 1f;
        public float fMonsterAspBonusRate;
        public float fHitDmgToRage;
        public float fHitDmgToArmor;

        public float fBurnBonus;
        public float fShockBonus;
        public float fPoisonBonus;
        public float fSlowBonus;
        public float fCorpsebombBonus;
        public float fTrapDmgBonus;

        internal BattleAreaData copy
        {
            get
            {
                BattleAreaData data = (BattleAreaData)MemberwiseClone();
                data.arrBuffKey = (BuffKey[])arrBuffKey.Clone();
                data.arrBuffValue = (int[])arrBuffValue.Clone();
                return data;
            }
        }
    }
}
