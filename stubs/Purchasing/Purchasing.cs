// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing service that answers unpaid; only a test's own TestPay call makes it pay.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId; this.type = type; }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public bool availableToPurchase { get; internal set; } = true;
        public bool hasReceipt { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        internal Product(ProductDefinition d) { definition = d; }
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(List<Product> list) { this.list = list; }
        public Product[] all => list.ToArray();
        public Product WithID(string id) => list.Find(p => p.definition.id == id);
        public Product WithStoreSpecificID(string id) => list.Find(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IPurchasingModule { }
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);
        /// <summary>
        /// The storeIDs argument is ignored, so the store-specific id is always the product id; in
        /// Unity IAP the IDs table supplies the id used for the current store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, id, type)); // desktop player: no store, so the store id is the product id
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static IStoreListener listener;
        static Controller controller;

        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            var list = new List<Product>();
            foreach (var d in builder.products) list.Add(new Product(d));
            controller = new Controller(new ProductCollection(list));
            Debug.Log("Purchasing: initialized with " + list.Count + " products");
            // OnInitialized runs before Initialize returns, and OnInitializeFailed is never
            // called; in Unity IAP initialization finishes later, once the store answers, and can
            // fail.
            try { storeListener.OnInitialized(controller, controller); } catch (Exception e) { EngineHost.LogException(e); }
        }

        // Test hook: the only way to make the store pay. Returns the listener's answer, or null when nothing was initialized or the product is unknown.
        public static PurchaseProcessingResult? TestPay(string productId)
        {
            var product = controller?.products.WithID(productId);
            if (listener == null || product == null) { Debug.Log("Purchasing: TestPay: no such product " + productId); return null; }
            product.hasReceipt = true; product.transactionID = "test-" + productId; product.receipt = "{\"Store\":\"test\"}";
            try { return listener.ProcessPurchase(new PurchaseEventArgs(product)); }
            catch (Exception e) { EngineHost.LogException(e); return null; }
        }

        class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public ProductCollection products { get; }
            public Controller(ProductCollection products) { this.products = products; }
            public void InitiatePurchase(string productId) => InitiatePurchase(products.WithID(productId));
            /// <summary>
            /// Every purchase is declined at once through OnPurchaseFailed, with ProductUnavailable
            /// for an unknown id; Unity IAP would hand the purchase to the store's own flow.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                Debug.Log("Purchasing: purchase of " + (product?.definition.id ?? "(null)") + " declined");
                try { listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined); }
                catch (Exception e) { EngineHost.LogException(e); }
            }
            /// <summary>
            /// Does nothing here; in Unity IAP it completes a purchase that ProcessPurchase left
            /// Pending.
            /// </summary>
            public void ConfirmPendingPurchase(Product product) { }
            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;
            public void RestoreTransactions(Action<bool> callback) { Debug.Log("Purchasing: restore: nothing to restore"); callback?.Invoke(false); }
        }
    }
}
