// Stands in for the LabCave native bridge plug-in (LabCave.Bridge, LabCave.Dialog, LabCave.ProductTemplate):
// ads, in-app billing, games service, analytics, native dialogs, URLs and installed-package checks.
// Every call that reaches a service prints one line; answers come through the public static delegate
// fields on a later frame (UnityEngine.Host.Later), never inside the call that asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace LabCave
{
    /// <summary>A store product as the billing service describes it (read from products.json).</summary>
    public class ProductTemplate
    {
        public double Price { get; }
        public string CurrencyCode { get; }
        public string LocalizedPrice { get; }

        public ProductTemplate(double price, string currencyCode, string localizedPrice)
        {
            Price = price;
            CurrencyCode = currencyCode;
            LocalizedPrice = localizedPrice;
        }

        public double GetPrice() { return Price; }
        public string GetCurrencyCode() { return CurrencyCode; }
    }

    /// <summary>A native yes/no dialog; the host answers it with Dialog.Answer.</summary>
    public class Dialog
    {
        public static Dialog Current { get; private set; }

        public string Title { get; }
        public string Yes { get; }
        public string No { get; }

        public event Action<bool> OnComplete;

        static Dialog() { Host.OnReset += Clear; }

        static void Clear() { Current = null; }

        Dialog(string title, string message, string yes, string no)
        {
            Title = title;
            Yes = yes;
            No = no;
        }

        /// <summary>
        /// Nothing appears on screen in this stub. Create only prints a line and keeps the dialog
        /// as Current, and OnComplete fires only when Dialog.Answer is called; a native dialog is
        /// shown to the player, who answers it.
        /// </summary>
        public static Dialog Create(string title, string message, string yes, string no)
        {
            var dialog = new Dialog(title, message, yes, no);
            Current = dialog;
            Host.Print("Dialog.Create(" + title + ", " + message + ", " + yes + ", " + no + ")");
            return dialog;
        }

        /// <summary>Answers the open dialog (closing it) and fires its OnComplete; false when none is open.</summary>
        public static bool Answer(bool yes)
        {
            Dialog dialog = Current;
            if (dialog == null)
            {
                return false;
            }
            Current = null;
            Host.Print("Dialog.Answer(" + (yes ? dialog.Yes : dialog.No) + ") " + dialog.Title);
            dialog.OnComplete?.Invoke(yes);
            return true;
        }
    }

    public static class Bridge
    {
        public const string ProductsFile = "products.json";

        // Ads: (state, tag)
        public static Action<string, string> InterstitialAdDisplayListenerDelegate;
        public static Action<string, string> IncentivizedAdDisplayListenerDelegate;
        // Billing
        public static Action<bool> OnBillingConnected;
        public static Action<bool> OnRetrieveProductFinished;
        public static Action<bool, string, string> OnProductConsumed;                 // (isSuccess, productId, error)
        public static Action<string, string, string, bool> OnTransactionComplete;     // (state, productId, error, isSuccess)
        // Games service
        public static Action<bool> OnGameCenterAuth;
        public static Action<bool, int> OnScoreLoaded;
        // Packages: (packageName, installed)
        public static Action<string, bool> OnPackageInstalled;

        /// <summary>Packages reported as installed (besides env STUB_INSTALLED_PACKAGES); a test may fill it.
        /// It is a setting, so Host.Reset leaves it alone.</summary>
        public static List<string> InstalledPackages;

        static List<string> _registeredProducts;
        static Dictionary<string, ProductTemplate> _catalogue;
        static bool _detailsRetrieved;
        static Dictionary<string, int> _bestScores;
        static bool _playerConnected;

        static Bridge()
        {
            InstalledPackages = new List<string>();
            _registeredProducts = new List<string>();
            _catalogue = new Dictionary<string, ProductTemplate>();
            _bestScores = new Dictionary<string, int>();
            Host.OnReset += Clear;
        }

        static void Clear()
        {
            InterstitialAdDisplayListenerDelegate = null;
            IncentivizedAdDisplayListenerDelegate = null;
            OnBillingConnected = null;
            OnRetrieveProductFinished = null;
            OnProductConsumed = null;
            OnTransactionComplete = null;
            OnGameCenterAuth = null;
            OnScoreLoaded = null;
            OnPackageInstalled = null;
            _registeredProducts.Clear();
            _catalogue.Clear();
            _detailsRetrieved = false;
            _bestScores.Clear();
            _playerConnected = false;
        }

        static void Log(string method, params object[] args)
        {
            Host.Print("Bridge." + method + "(" + string.Join(", ", args.Select(Format)) + ")");
        }

        static string Format(object arg)
        {
            if (arg is UnityEngine.Object unityObject)
            {
                return unityObject == null ? "null" : unityObject.name;
            }
            if (arg == null)
            {
                return "null";
            }
            return Convert.ToString(arg, CultureInfo.InvariantCulture);
        }

        /// <summary>Raises the states one after another, each on its own later frame.</summary>
        static void RaiseSequence(Func<Action<string, string>> listener, string tag, params string[] states)
        {
            RaiseFrom(listener, tag, states, 0);
        }

        static void RaiseFrom(Func<Action<string, string>> listener, string tag, string[] states, int index)
        {
            if (index >= states.Length)
            {
                return;
            }
            Host.Later(() =>
            {
                RaiseFrom(listener, tag, states, index + 1);
                listener()?.Invoke(states[index], tag);
            });
        }

        // ---- Ads -----------------------------------------------------------------------------

        public static void startHeyzapAds(string publisherId, string flags) { Log("startHeyzapAds", publisherId, flags); }

        public static void setDisplayListenerHeyzapAds(string listener) { Log("setDisplayListenerHeyzapAds", listener); }

        public static void showMediationTestSuiteHeyzapAds() { Log("showMediationTestSuiteHeyzapAds"); }

        public static void fetchHZInterstitialAd(string tag)
        {
            Log("fetchHZInterstitialAd", tag);
            RaiseSequence(() => InterstitialAdDisplayListenerDelegate, tag, "available");
        }

        public static void fetchHZIncentivizedAd(string tag)
        {
            Log("fetchHZIncentivizedAd", tag);
            RaiseSequence(() => IncentivizedAdDisplayListenerDelegate, tag, "available");
        }

        public static void showHZInterstitialAd(string tag)
        {
            Log("showHZInterstitialAd", tag);
            RaiseSequence(() => InterstitialAdDisplayListenerDelegate, tag, "show", "hide");
        }

        public static void showHZIncentivizedAd(string tag)
        {
            Log("showHZIncentivizedAd", tag);
            RaiseSequence(() => IncentivizedAdDisplayListenerDelegate, tag, "show", "incentivized_result_complete", "hide");
        }

        // ---- Billing (answers unpaid) ----------------------------------------------------------

        public static void addProduct(string productId)
        {
            Log("addProduct", productId);
            if (!_registeredProducts.Contains(productId))
            {
                _registeredProducts.Add(productId);
            }
        }

        public static void EnableImmersiveMode() { Log("EnableImmersiveMode"); }

        public static void SubscribeInAppPurchases() { Log("SubscribeInAppPurchases"); }

        public static void loadStore()
        {
            Log("loadStore");
            Host.Later(() => OnBillingConnected?.Invoke(true));
        }

        public static void RetrieveProducDetails()
        {
            Log("RetrieveProducDetails");
            Host.Later(() =>
            {
                LoadCatalogue();
                _detailsRetrieved = true;
                OnRetrieveProductFinished?.Invoke(true);
            });
        }

        static void LoadCatalogue()
        {
            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            string path = Path.Combine(AppContext.BaseDirectory, ProductsFile);
            foreach (CatalogueEntry entry in JsonSerializer.Deserialize<List<CatalogueEntry>>(File.ReadAllText(path), options))
            {
                _catalogue[entry.Id] = new ProductTemplate(entry.Price, entry.CurrencyCode, entry.LocalizedPrice);
            }
        }

        class CatalogueEntry
        {
            public string Id { get; set; }
            public double Price { get; set; }
            public string CurrencyCode { get; set; }
            public string LocalizedPrice { get; set; }
        }

        /// <summary>The product's details once retrieved, for registered ids only; else null. (A local lookup: no line.)</summary>
        public static ProductTemplate GetProductById(string productId)
        {
            if (!_detailsRetrieved || productId == null || !_registeredProducts.Contains(productId))
            {
                return null;
            }
            return _catalogue.TryGetValue(productId, out ProductTemplate product) ? product : null;
        }

        public static string getProductLocalizedPrice(string productId)
        {
            ProductTemplate product = GetProductById(productId);
            return product == null ? null : product.LocalizedPrice;
        }

        public static bool IsProductPurchased(string productId)
        {
            Log("IsProductPurchased", productId);
            return false;
        }

        /// <summary>
        /// No purchase flow opens in this stub. Every buy is answered on a later frame through
        /// OnProductConsumed with isSuccess false and a billing-unavailable error, so no product is
        /// ever granted. A real billing plug-in opens the store's purchase dialog instead.
        /// </summary>
        public static void buyProduct(string productId)
        {
            Log("buyProduct", productId);
            Host.Later(() => OnProductConsumed?.Invoke(false, productId, "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE"));
        }

        // ---- Games service -----------------------------------------------------------------------

        public static bool IsPlayerConnected { get { return _playerConnected; } }

        public static void initGameCenterManager()
        {
            Log("initGameCenterManager");
            Host.Later(() =>
            {
                _playerConnected = true;
                OnGameCenterAuth?.Invoke(true);
            });
        }

        public static void reportScore(int score, string leaderboardId)
        {
            Log("reportScore", score, leaderboardId);
            if (!_bestScores.TryGetValue(leaderboardId, out int best) || score > best)
            {
                _bestScores[leaderboardId] = score;
            }
        }

        public static void loadCurrentPlayerScore(string leaderboardId)
        {
            Log("loadCurrentPlayerScore", leaderboardId);
            int best = BestScore(leaderboardId);
            Host.Later(() => OnScoreLoaded?.Invoke(true, best));
        }

        public static void showLeaderboard(string leaderboardId)
        {
            Host.Print("Bridge.showLeaderboard(" + leaderboardId + "): best score " + BestScore(leaderboardId));
        }

        public static void UnlockAchievement(string achievementId)
        {
            Log("UnlockAchievement", achievementId);
        }

        static int BestScore(string leaderboardId)
        {
            return leaderboardId != null && _bestScores.TryGetValue(leaderboardId, out int best) ? best : 0;
        }

        // ---- Analytics ---------------------------------------------------------------------------

        public static void StartSessionGoogleAnalytics(GoogleAnalyticsV3 component) { Log("StartSessionGoogleAnalytics", component); }

        public static void logEventGoogleAnalytics(string category, string action, string label, Dictionary<string, string> parameters)
        {
            Log("logEventGoogleAnalytics", category, action, label, parameters);
        }

        public static void logScreenGoogleAnalytics(string screen, Dictionary<string, string> parameters)
        {
            Log("logScreenGoogleAnalytics", screen, parameters);
        }

        public static void logRealMoneyPurchase(string productId, int quantity, string affiliation, double price, string currencyCode, Dictionary<string, string> parameters)
        {
            Log("logRealMoneyPurchase", productId, quantity, affiliation, price, currencyCode, parameters);
        }

        // ---- Misc native -------------------------------------------------------------------------

        public static void addEventListener(string eventName) { Log("addEventListener", eventName); }

        public static void showMessage(string title, string message) { Log("showMessage", title, message); }

        public static void openUrl(string url) { Log("openUrl", url); }

        public static void CheckIsPackageInstalled(string packageName)
        {
            Log("CheckIsPackageInstalled", packageName);
            bool installed = IsInstalled(packageName);
            Host.Later(() => OnPackageInstalled?.Invoke(packageName, installed));
        }

        static bool IsInstalled(string packageName)
        {
            if (InstalledPackages.Contains(packageName))
            {
                return true;
            }
            string setting = Environment.GetEnvironmentVariable("STUB_INSTALLED_PACKAGES") ?? string.Empty;
            return setting.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).Contains(packageName);
        }
    }
}
