using CodeStage.AntiCheat.ObscuredTypes;

namespace CALMENO
{
    /// <summary>
    /// An area of the dungeon grid (uID from ValueKey.eBluePrintUID) and the room built in it.
    /// Derived members are internal so that LitJson skips them; those that need GC are in
    /// PlayerDataCalc.cs.
    /// </summary>
    public partial class PlayerAreaData
    {
        public long uID;
        public int nGridX;
        public int nGridY;
        public RoomKey eRoomID = RoomKey.eNone;
        public ObscuredInt nLevel = 0;
        public long nNewExp;
        public bool bRoomUpgrade;
        public int nUpgrade;
        public int nDisuseTimes;

        /// <summary>
        /// An area left unused for some days (nDisuseTimes > 0) does not work.
        /// </summary>
        internal bool isUsable { get { return nDisuseTimes <= 0; } }

        /// <summary>
        /// The area's place on the map: column 0, the heroes' entrance, at the right; a cell is two
        /// of Area's road distances (45.2) wide, so neighbours share their waypoints.
        /// </summary>
        internal float fAreaPositionX { get { return nGridX * -90.4f; } }
        internal float fAreaPositionY { get { return nGridY * 90.4f; } }

        internal PlayerAreaData copy { get { return (PlayerAreaData)MemberwiseClone(); } }
    }
}
