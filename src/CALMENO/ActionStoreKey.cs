/*
 * Names twelve action kinds, eEgg = 0 through eEquipRemove = 11, with eNone = -1 below them.
 */
using UnityEngine;

namespace CALMENO
{
    public enum ActionStoreKey
    {
        eNone = -1,
        eEgg,
        eMonCompose,
        eMWCompose,
        eBuildPack,
        eRoomModi,
        eMonModi,
        eMonSale,
        eMonLvUp,
        eRoomLvUp,
        eEquipPack,
        eEquipChange,
        eEquipRemove
    }
}
