/*
 * Registers every ShopID as a non-consumable store product as soon as the static instance is
 * created, keeps the store controller once initialization succeeds, and turns each completed
 * purchase into a recorded shop purchase plus its rebirth pack. Until initialization succeeds, or
 * after it fails, a buy request only shows a message.
 */
using System;
using UnityEngine.Purchasing;
using CALMENO;

/// <summary>
/// The in-app store: one product for each ShopID, named alike. A paid product is recorded in
/// GC.current.dictShop and its rebirth pack is granted with all its items.
/// </summary>
public class Purchaser : IStoreListener
{
    public static Purchaser single = new Purchaser();

    IStoreController controller;

    Purchaser()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance();
        // Product IDs are the enum names, so ProcessPurchase can parse an ID back into a ShopID.
        foreach (ShopID eID in Enum.GetValues(typeof(ShopID)))
            builder.AddProduct(eID.ToString(), ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// The store's localized price; empty while the store doesn't offer the product.
    /// </summary>
    public string GetProductPrice(ShopID eID)
    {
        Product product = controller != null ? controller.products.WithID(eID.ToString()) : null;
        return product != null && product.availableToPurchase ? product.metadata.localizedPriceString : string.Empty;
    }

    public void BuyProduct(ShopID eID)
    {
        if (controller == null)
        {
            UIMgr.SetMsg(BData.GetStrings("UI0072"), true);
            return;
        }
        controller.InitiatePurchase(eID.ToString());
    }

    public void OnInitialized(IStoreController controller)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        controller = null;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        ShopID eID;
        // A product ID that names no ShopID is still reported as complete, with nothing granted.
        if (!Enum.TryParse(e.purchasedProduct.definition.id, out eID))
            return PurchaseProcessingResult.Complete;

        GC.AddShopPurchase(eID);
        // Each ShopID name must also be a ValueKey name, because Enum.Parse throws on a name it
        // cannot match.
        ValueKey ePack = (ValueKey)Enum.Parse(typeof(ValueKey), eID.ToString());
        GC.BuyRebirthStore(ePack, 1);
        RebirthStorePackData data = BData.GetRebirthStorePackData(ePack);
        for (int i = 0; i < data.listDetail.Count; i++)
            GC.UnlockRebirthStoreItem(ePack, data.listDetail[i], true, true);

        // An open rebirth store popup is refreshed so that it shows the items just unlocked.
        if (PopupRebirthStore.single != null)
            PopupRebirthStore.single.Refresh();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        UIMgr.SetMsg(BData.GetStrings("UI0072") + "\n(" + reason + ")", true);
    }
}
