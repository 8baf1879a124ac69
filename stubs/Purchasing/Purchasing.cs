// Stand-in for Unity IAP (a billing service): a plain replacement written from the calls in src/.
// UnityPurchasing.Initialize answers at once with the products the builder added (or with
// OnInitializeFailed while StoreStandIn.Unreachable, which the host's `store offline` sets). It
// answers unpaid: InitiatePurchase ends in OnPurchaseFailed(product, PaymentDeclined), unless a
// test's own call set StoreStandIn.AcceptPaymentForTests, and then ProcessPurchase runs; nothing in
// the example or src sets that switch. A controller the game kept from an earlier Initialize (a
// static in Purchaser) reads the switches at each call: a store that drops keeps the product list it
// gave, and while Unreachable a purchase fails with PurchasingUnavailable. Prices are the store's
// catalogue, plain texts per product id that the host sets (StoreStandIn.Prices), read at each call
// too.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        public static bool AcceptPaymentForTests;
        public static bool Unreachable;
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        static StoreStandIn()
        {
            Host.Resetting += () =>
            {
                AcceptPaymentForTests = false;
                Unreachable = false;
                Prices.Clear();
            };
        }
    }

    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        PaymentDeclined,
        UserCancelled
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }

        internal ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    public class ProductMetadata
    {
        readonly string id;

        public string localizedPriceString
        {
            get { return StoreStandIn.Prices[id]; }
        }

        internal ProductMetadata(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata(definition.id);
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }

        public Product WithStoreSpecificID(string id)
        {
            return all.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (StoreStandIn.Unreachable)
            {
                Debug.Log("Store: unreachable");
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            Product[] products = builder.products.Select(d => new Product(d)).ToArray();
            Store store = new Store { listener = listener, products = new ProductCollection(products) };
            listener.OnInitialized(store, store);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal IStoreListener listener;

        public ProductCollection products { get; internal set; }

        public void InitiatePurchase(Product product)
        {
            if (StoreStandIn.Unreachable)
            {
                Debug.Log("Store: unreachable");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
            }
            else if (StoreStandIn.AcceptPaymentForTests)
            {
                Debug.Log("Store: payment accepted for " + product.definition.id);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                Debug.Log("Store: no payment for " + product.definition.id);
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T ext ? ext : default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            callback?.Invoke(true);
        }
    }
}
