namespace CALMENO
{
    /// <summary>
    /// Paid shop products. Each name must also be a ValueKey member (GC.StoreUnlockRelic, GC.ActionTree) and the name of its
    /// store pack (ScrollItemMaseogStore), since all three are matched by name.
    /// </summary>
    public enum ShopID
    {
        eOriBoostPack
    }
}
