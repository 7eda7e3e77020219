// Stand-in for Unity IAP (UnityEngine.Purchasing): there is no store here, so it has no products
// and every purchase answers unpaid. Only a test's own call (Store.Pay) makes a purchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unlike Unity IAP, which opens the store's purchase flow, this answers OnPurchaseFailed at
    /// once with ProductUnavailable. An id missing from the empty collection gets a fresh Product,
    /// so the listener never receives null.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Always empty in this stub, while Unity IAP fills it with the store's localized price.
        /// </summary>
        public string localizedPriceString { get; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase => false;
        internal Product(string id) { definition = new ProductDefinition(id); }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<(string id, ProductType type)> products = new List<(string, ProductType)>();
        public static ConfigurationBuilder Instance() => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add((id, type)); return this; }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store answers at once: initialized, with no products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store.listener = listener;
            listener.OnInitialized(Store.controller);
        }
    }

    /// <summary>The store's side: nothing is sold unless a test pays for a product.</summary>
    public static class Store
    {
        internal static IStoreListener listener;
        internal static readonly Controller controller = new Controller();

        /// <summary>A test's purchase: the listener gets the product as paid.</summary>
        public static void Pay(string productId) => listener?.ProcessPurchase(new PurchaseEventArgs(new Product(productId)));

        internal class Controller : IStoreController
        {
            public ProductCollection products { get; } = new ProductCollection();
            public void InitiatePurchase(string productId) =>
                listener?.OnPurchaseFailed(products.WithID(productId) ?? new Product(productId), PurchaseFailureReason.ProductUnavailable);
        }
    }
}
