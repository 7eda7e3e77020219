using UnityEngine;

namespace CALMENO
{
    /// <summary>
    /// A captured hero (uID from ValueKey.ePrisonerUID). Torture lowers its mental by nDmgMental.
    /// </summary>
    public class PlayerPrisonerData
    {
        public long uID;
        public short sID;
        public int nGetDay;
        public bool isTorture;
        public int nMaxMental;
        public int nDmgMental;

        internal int nMental { get { return Mathf.Max(0, nMaxMental - nDmgMental); } }

        /// <summary>
        /// Mental left, 0 to 1.
        /// </summary>
        internal float fMentalPer { get { return nMaxMental > 0 ? (float)nMental / nMaxMental : 0f; } }

        internal PlayerPrisonerData copy { get { return (PlayerPrisonerData)MemberwiseClone(); } }
    }
}
