/*
 * Seven races numbered 0 (eHuman) to 6 (eBeast); eNone is -1.
 */
namespace CALMENO
{
    public enum Race
    {
        eNone = -1,
        eHuman,
        eNonHuman,
        eUndead,
        eDemon,
        eElemental,
        eArtifact,
        eBeast
    }
}
