// Stand-ins for outside services that are not rebuilt here: the ad service
// (UnityEngine.Advertisements), in-app purchasing (UnityEngine.Purchasing), analytics
// (Firebase.Analytics), the social SDK (Facebook.Unity) and the ad SDK's event types
// (GoogleMobileAds.Api). Only the members that the game's code calls, written for this project
// from its callers; not the vendors' code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    // No ad network: an ad "plays" for one frame and is reported Finished.
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get; private set; }
        public static int shown { get; private set; }

        public static void Initialize(string gameId, bool testMode) => isInitialized = true;

        /// <summary>
        /// This stub reports ready whenever it is initialised and nothing is showing, whereas in
        /// Unity Ads a placement becomes ready only once an ad has loaded.
        /// </summary>
        public static bool IsReady(string placementId) => isInitialized && !isShowing;

        public static void Show(string placementId) => Show(placementId, null);

        public static void Show(string placementId, ShowOptions options)
        {
            isShowing = true;
            shown++;
            Debug.Log("Ad shown: " + placementId);
            Host.later.Add(() =>
            {
                isShowing = false;
                options?.resultCallback?.Invoke(ShowResult.Finished);
            });
        }
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance() => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    // No billing service: the store knows the products and answers every purchase unpaid.
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            Host.later.Add(() => listener.OnInitialized(new UnpaidStore(listener, builder.products), null));

        sealed class UnpaidStore : IStoreController
        {
            readonly IStoreListener listener;
            readonly List<ProductDefinition> products;

            public UnpaidStore(IStoreListener listener, List<ProductDefinition> products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(string productId)
            {
                var def = products.FirstOrDefault(p => p.id == productId);
                // The only answer this stub gives is OnPurchaseFailed, so ProcessPurchase is not
                // reached from it, whereas Unity IAP calls ProcessPurchase once a payment goes
                // through.
                Host.later.Add(() => listener.OnPurchaseFailed(def == null ? null : new Product(def),
                    def == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string name { get; }
        public string value { get; }
        public Parameter(string name, string value) { this.name = name; this.value = value; }
    }

    // Records each event, one line each, in analytics.log under persistentDataPath.
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);
        public static void LogEvent(string name, string parameterName, string parameterValue) =>
            LogEvent(name, new Parameter(parameterName, parameterValue));

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string line = name + string.Concat(parameters.Select(p => " " + p.name + "=" + p.value));
            // This stub keeps events in a local file, whereas the Firebase SDK sends them to its
            // service.
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "analytics.log"), line + "\n");
        }
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface IAppRequestResult : IResult { }

    // No social network: initialising succeeds and every app request completes without error.
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            // This stub makes IsInitialized true at once, whereas the Facebook SDK finishes
            // initialising asynchronously.
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Debug.Log("App request sent: " + message);
            // This stub shows no dialog and asks no one, whereas the Facebook SDK lets the player
            // pick friends and can report a cancel.
            Host.later.Add(() => callback?.Invoke(new AppRequestResult()));
        }

        sealed class AppRequestResult : IAppRequestResult
        {
            public string Error => null;
            public bool Cancelled => false;
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs { }
    public class CustomNativeEventArgs : EventArgs { }
    public class AdRequest { }
}
