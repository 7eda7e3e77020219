/*
 * Lists 35 event terms, eNeedEvent = 0 through eNeedDifficult = 34, with eNone = -1 below them.
 * The first sixteen alternate strictly: each eNeed member is even, and its eUnNeed partner is the
 * next odd number.
 */
using UnityEngine;

namespace CALMENO
{
    public enum EventTerms
    {
        eNone = -1,
        eNeedEvent,
        eUnNeedEvent,
        eNeedRelic,
        eUnNeedRelic,
        eNeedRoom,
        eUnNeedRoom,
        eNeedMonster,
        eUnNeedMonster,
        eNeedGold,
        eUnNeedGold,
        eNeedSoul,
        eUnNeedSoul,
        eNeedDays,
        eUnNeedDays,
        eNeedReadBook,
        eUnNeedReadBook,
        /// <summary>
        /// The strict alternation ends here at 16. From this member on, eNeed and eUnNeed members
        /// no longer pair up by position.
        /// </summary>
        eNeedRelicCount,
        eNeedMonsterCount,
        eNeedGoldSlimeTicket,
        eNeedGoldBuyRelic,
        eNeedPrisonerCount,
        eNeedGoldPrisonerBuy5,
        eNeedGoldPrisonerBuy10,
        eUnNeedMonsterRecipe,
        eUnNeedRoomRecipe,
        eUnNeedBook,
        eNeedMonsterNoTorture,
        eNeedPrisoner,
        eUnNeedPrisoner,
        eNeedSoulBuyDream,
        eNeedNoneUpgradeRoom,
        eNeedRoomCount,
        eNeedAlter,
        eNeedPrison,
        eNeedDifficult
    }
}
