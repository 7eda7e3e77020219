using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    /// <summary>
    /// A torture in progress: a monster works on a prisoner with a tool from nStartDay to nEndDay.
    /// </summary>
    public class PlayerTortureData
    {
        public long uID;
        public long uPrisonerID;
        public long uTortureMonsterID;
        public TortureToolKey eTortureKey = TortureToolKey.eNone;
        public ObscuredInt nStartDay = 0;
        public ObscuredInt nEndDay = 0;

        internal PlayerTortureData copy { get { return (PlayerTortureData)MemberwiseClone(); } }
    }
}
