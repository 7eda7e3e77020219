namespace CALMENO
{
    /// <summary>
    /// A unit's computed stats.
    /// </summary>
    public class BattleStat
    {
        public float fCalcHP;
        public float fCalcAtk;
        public float fCalcDef;
        public float fActionSpd = 1f;
    }
}
