/*
 * Four position kinds numbered 0 to 3, with eNone at -1.
 */
namespace CALMENO
{
    public enum PositionType
    {
        eNone = -1,
        eInout,
        eRoom,
        eRoad,
        eRoomCenter
    }
}
