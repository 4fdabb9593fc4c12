// Stand-in for Unity IAP's codeless purchasing (UnityEngine.Purchasing): CodelessIAPStoreListener,
// IAPButton, IAPListener, Product and the failure reasons. The store initialises on its first use
// (CodelessIAPStoreListener.initializationComplete or Instance, or an IAPButton/IAPListener coming
// alive) and is ready on the next frame, unless StoreHost.Available is false. A purchase started by
// an IAPButton is answered unpaid on the next frame: onPurchaseFailed(product, PaymentDeclined) on
// the IAPButtons for that product and on every IAPListener. Only a test's own call reports a
// purchase. Host API (public static class StoreHost):
//   bool Available = true;                 false: the store never finishes initialising
//   List<string> Requests;                 "purchase <id>" / "restore" asked by the game
//   int ReportPurchase(string productId)   a completed purchase: onPurchaseComplete(product) on the
//       active IAPButtons (Purchase type) for that product and on every active IAPListener
//   int ReportRestore(string productId)    a restored purchase (arrives with no button pressed):
//       onPurchaseComplete(product) on every active IAPListener
//   both return how many components received it.
//   void Reset()                           store not initialised, requests and products cleared
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown,
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }
        public bool availableToPurchase => true;
        public bool hasReceipt { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class CodelessIAPStoreListener
    {
        private static CodelessIAPStoreListener instance;
        private static bool starting;
        private static bool complete;

        // Reading it starts the store, as the codeless catalog's automatic initialisation does.
        public static bool initializationComplete
        {
            get
            {
                Start();
                return complete;
            }
        }

        public static CodelessIAPStoreListener Instance
        {
            get
            {
                Start();
                return instance;
            }
        }

        public bool HasProductInCatalog(string productID)
        {
            return !string.IsNullOrEmpty(productID);
        }

        public Product GetProduct(string productID)
        {
            return StoreHost.ProductFor(productID);
        }

        public void InitiatePurchase(string productID)
        {
            StoreHost.Requests.Add("purchase " + productID);
            Product p = GetProduct(productID);
            PurchaseFailureReason reason = complete ? PurchaseFailureReason.PaymentDeclined : PurchaseFailureReason.PurchasingUnavailable;
            EngineHost.Output("Store: purchase of " + productID + " asked; answered unpaid (" + reason + ")");
            EngineHost.RunNextFrame(() => StoreHost.Fail(p, reason));
        }

        internal static void Start()
        {
            if (instance == null)
                instance = new CodelessIAPStoreListener();
            if (starting || !StoreHost.Available)
                return;
            starting = true;
            EngineHost.RunNextFrame(() =>
            {
                if (starting && StoreHost.Available)
                    complete = true;
            });
        }

        internal static void Reset()
        {
            starting = false;
            complete = false;
        }
    }

    public class IAPButton : MonoBehaviour
    {
        public enum ButtonType { Purchase, Restore }

        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public string productId;
        public ButtonType buttonType = ButtonType.Purchase;
        public bool consumePurchase = true;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        private void Start()
        {
            CodelessIAPStoreListener.Start();
            Button button = GetComponent<Button>();
            if (button == null)
                return;
            if (buttonType == ButtonType.Purchase)
                button.onClick.AddListener(PurchaseProduct);
            else
                button.onClick.AddListener(Restore);
        }

        public void PurchaseProduct()
        {
            if (buttonType == ButtonType.Purchase)
                CodelessIAPStoreListener.Instance.InitiatePurchase(productId);
        }

        // Google Play restores by itself when the store starts; nothing is asked of the store here.
        private void Restore()
        {
            StoreHost.Requests.Add("restore");
            EngineHost.Output("Store: restore asked");
        }
    }

    public class IAPListener : MonoBehaviour
    {
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        public bool consumePurchase = true;
        public bool dontDestroyOnLoad;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        private void OnEnable()
        {
            if (dontDestroyOnLoad)
                DontDestroyOnLoad(gameObject);
            CodelessIAPStoreListener.Start();
        }
    }

    public static class StoreHost
    {
        private static readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

        public static bool Available = true;
        public static List<string> Requests = new List<string>();

        public static int ReportPurchase(string productId)
        {
            Product p = Receipt(productId);
            EngineHost.Output("Store: purchase of " + productId + " reported");
            int n = 0;
            foreach (IAPButton b in Object.FindObjectsOfType<IAPButton>())
            {
                if (b.isActiveAndEnabled && b.buttonType == IAPButton.ButtonType.Purchase && b.productId == productId)
                    n += Deliver(() => b.onPurchaseComplete.Invoke(p));
            }
            return n + ToListeners(p);
        }

        public static int ReportRestore(string productId)
        {
            Product p = Receipt(productId);
            EngineHost.Output("Store: restored purchase of " + productId + " reported");
            return ToListeners(p);
        }

        public static void Reset()
        {
            CodelessIAPStoreListener.Reset();
            Available = true;
            Requests.Clear();
            products.Clear();
        }

        internal static Product ProductFor(string id)
        {
            if (!products.TryGetValue(id ?? "", out Product p))
            {
                p = new Product(new ProductDefinition(id, ProductType.NonConsumable));
                products[id ?? ""] = p;
            }
            return p;
        }

        internal static void Fail(Product p, PurchaseFailureReason reason)
        {
            foreach (IAPButton b in Object.FindObjectsOfType<IAPButton>())
            {
                if (b.isActiveAndEnabled && b.productId == p.definition.id)
                    Deliver(() => b.onPurchaseFailed.Invoke(p, reason));
            }
            foreach (IAPListener l in Object.FindObjectsOfType<IAPListener>())
            {
                if (l.isActiveAndEnabled)
                    Deliver(() => l.onPurchaseFailed.Invoke(p, reason));
            }
        }

        private static Product Receipt(string productId)
        {
            Product p = ProductFor(productId);
            p.hasReceipt = true;
            p.transactionID = Guid.NewGuid().ToString("N");
            p.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + p.transactionID + "\",\"Payload\":\"" + productId + "\"}";
            return p;
        }

        private static int ToListeners(Product p)
        {
            int n = 0;
            foreach (IAPListener l in Object.FindObjectsOfType<IAPListener>())
            {
                if (l.isActiveAndEnabled)
                    n += Deliver(() => l.onPurchaseComplete.Invoke(p));
            }
            return n;
        }

        private static int Deliver(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
            }
            return 1;
        }
    }
}
