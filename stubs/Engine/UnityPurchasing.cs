// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the configured products and declines
// every purchase, unless a test calls StandInStore.ApproveNextPurchase() for the next one.
using System;
using System.Collections.Generic;
using System.Linq;

public static class StandInStore
{
    internal static bool approveNext;

    public static void ApproveNextPurchase() => approveNext = true;
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.definition.id == id);
            products.Add(new Product(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }

        internal ProductDefinition(string id) => this.id = storeSpecificId = id;
    }

    public class Product
    {
        internal readonly ProductType type;
        public ProductDefinition definition { get; }
        public bool availableToPurchase => true;
        public bool hasReceipt { get; internal set; }

        internal Product(string id, ProductType type)
        {
            definition = new ProductDefinition(id);
            this.type = type;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(List<Product> all) => this.all = all;

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product) => purchasedProduct = product;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : class;
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; }

        public Store(IStoreListener listener, List<Product> all)
        {
            this.listener = listener;
            products = new ProductCollection(all);
        }

        public void InitiatePurchase(Product product)
        {
            // Every purchase is declined unless ApproveNextPurchase was called, and the next
            // purchase uses up that one approval, while Unity IAP sends the purchase to the
            // platform store.
            if (!StandInStore.approveNext)
            {
                Console.WriteLine($"[store] purchase {product.definition.id} declined");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            StandInStore.approveNext = false;
            Console.WriteLine($"[store] purchase {product.definition.id} approved");
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete
                && product.type == ProductType.NonConsumable)
                product.hasReceipt = true;
        }

        public T GetExtension<T>() where T : class => this as T;

        public void RestoreTransactions(Action<bool> callback)
        {
            Console.WriteLine("[store] restore: nothing to restore");
            // Restore always reports success here, with nothing restored.
            callback?.Invoke(true);
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Console.WriteLine($"[store] initialized with {builder.products.Count} products");
            var store = new Store(listener, builder.products.ToList());
            // OnInitialized is called before Initialize returns, while Unity IAP reports it later,
            // once the store answers.
            listener.OnInitialized(store, store);
        }

        internal static void Reset() => StandInStore.approveNext = false;
    }
}
