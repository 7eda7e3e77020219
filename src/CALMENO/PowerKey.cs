/*
 * Numbers power keys from eWhip at 0 to eGaze at 35, with eNone at -1, in declaration order.
 */
namespace CALMENO
{
    public enum PowerKey
    {
        eNone = -1,
        eWhip,
        eCharm,
        eLove,
        eBite,
        eBatswarm,
        eBloodlord,
        eSplit,
        eShout,
        eRagebomb,
        eDarkbolt,
        eScream,
        eLifedeath,
        eIgnite,
        eBurning,
        eLivingbomb,
        eDrain,
        eNature,
        ePurify,
        eFrostbolt,
        eCrushingwave,
        eTidalwave,
        /// <summary>
        /// eObey is 21. Adding a key before it would renumber this member and all fourteen members
        /// after it.
        /// </summary>
        eObey,
        eBloodflow,
        eEncourage,
        eDecay,
        eCombust,
        eHarvest,
        eSpindrift,
        eThunderbolt,
        eBlindingFlash,
        eElectricCharge,
        eThunderBranding,
        eVenomFang,
        eInfect,
        eSnakeTrap,
        eGaze
    }
}
