/*
 * Nine keys numbered 0 to 8 in order, after eNone at -1.
 */
namespace CALMENO
{
    public enum MawangKey
    {
        eNone = -1,
        eMWTest,
        eMWTest2,
        eMWTest3,
        eMWTest4,
        eMWTest5,
        eMWTest6,
        eMWTest7,
        eMWTest8,
        eMWTest9
    }
}
