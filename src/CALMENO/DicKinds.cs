/*
 * Nine kinds, eMonster = 0 through eEvent = 8, with eNone = -1 below them.
 */
using UnityEngine;

namespace CALMENO
{
    public enum DicKinds
    {
        eNone = -1,
        eMonster,
        eHero,
        eRelic,
        eRoom,
        eEquipment,
        eFallenHero,
        eSkill,
        eWorld,
        eEvent
    }
}
