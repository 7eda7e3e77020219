/*
 * Lists 64 book keys, eMWImperial1 = 0 through eLightningGlyph = 63, with eNone = -1 below them.
 * Members of a numbered series sit side by side, so their values step by one. For example,
 * eSurvivalDiary1 = 9 through eSurvivalDiary5 = 13, and eWayRich1 = 28 through eWayRich5 = 32. The
 * series differ in length. Inserting a key shifts every later value, including the later members
 * of any series.
 */
using UnityEngine;

namespace CALMENO
{
    public enum BookKey
    {
        eNone = -1,
        eMWImperial1,
        eMWImperial2,
        eMWImperial3,
        eDungeonDefence1,
        eDungeonDefence2,
        eDungeonDefence3,
        eSurvivalTraining1,
        eSurvivalTraining2,
        eSurvivalTraining3,
        eSurvivalDiary1,
        eSurvivalDiary2,
        eSurvivalDiary3,
        eSurvivalDiary4,
        eSurvivalDiary5,
        eAtkIsBestDef1,
        eAtkIsBestDef2,
        eAtkIsBestDef3,
        eAtkIsBestDef4,
        eAtkIsBestDef5,
        eDefIsBestAtk1,
        eDefIsBestAtk2,
        eDefIsBestAtk3,
        eDefIsBestAtk4,
        eDefIsBestAtk5,
        eChemiBioWeapon1,
        eChemiBioWeapon2,
        eChemiBioWeapon3,
        eChemiBioWeapon4,
        eWayRich1,
        eWayRich2,
        eWayRich3,
        eWayRich4,
        eWayRich5,
        /// <summary>
        /// eLifeGoliath = 33 follows eWayRich5 = 32.
        /// </summary>
        eLifeGoliath,
        eHatredRevenge1,
        eHatredRevenge2,
        eGodPromotion1,
        eGodPromotion2,
        eGodPromotion3,
        eGodPromotion4,
        eGodPromotion5,
        ePrincipleOfElectricity,
        eMakingPoison,
        eMurderWeapon,
        eRageKing,
        eGuiltyFeeling,
        eManaUnderstan1,
        eManaUnderstan2,
        eManaUnderstan3,
        eDistriRevolution,
        eRealization,
        eArtOfWar,
        eArchitecture,
        eDeadManCity,
        eImmortal,
        eTrapBurn,
        eTrapShock,
        eTrapPoison,
        eTrapSlow,
        eFireSong,
        eSoulSummoner,
        eUnknownCryptogram,
        eVolcanoSummonor,
        /// <summary>
        /// Last key, 63. New keys added after it keep all existing numbers.
        /// </summary>
        eLightningGlyph
    }
}
