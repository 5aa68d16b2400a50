/*
 * Wraps the native store bridge for in-app purchases. It registers the product ids, hooks the
 * bridge's purchase, consumption and billing events, and turns a completed sale into an unlock
 * callback plus an analytics event. BuyProduct stores the caller's callback and starts the
 * purchase. When the bridge later reports success through onTransactionComplete or
 * onProductConsumed, UnlockProducts runs that callback with the product id. Once billing connects,
 * product details are fetched, and each id in InApps.Ids is then either unlocked or passed to
 * ShopManager.TryRefund, depending on whether it is owned.
 */
using UnityEngine;
using System;
using LabCave;
using Game.Utils;
using System.Text.RegularExpressions;

namespace Game.Managers
{
    public class InAppsManager : Singleton<InAppsManager>
    {        
        /// <summary>
        /// Callback from the latest BuyProduct call. A new purchase overwrites it, so only the most
        /// recent caller is notified. Nothing here clears it, so a later successful purchase event
        /// calls it again.
        /// </summary>
        Action<string> _unlockProductResultAction;
        /// <summary>
        /// Invoked by UnlockProducts only when isRestore is true.
        /// </summary>
        Action<string> _unlockProductRestoreResultAction;
        /// <summary>
        /// Invoked with the restore result at the end of onRestoreComplete, when set.
        /// </summary>
        Action<bool> _restoreProductResultAction;

        #region instanceMethods
        void Awake()
        {
            base.Awake ();

            // Each id is the shared prefix plus the enum value's name. onRetriveProductsFinised
            // builds ids the same way, so both places must keep the same prefix.
            Bridge.addProduct("com.om.fps.soldier.sniper.strike." + InApps.Ids.weapon1);
            Bridge.addProduct("com.om.fps.soldier.sniper.strike." + InApps.Ids.grenades1);
            Bridge.addProduct("com.om.fps.soldier.sniper.strike." + InApps.Ids.health1);
            Bridge.addProduct("com.om.fps.soldier.sniper.strike." + InApps.Ids.armor1);

            // Listeners and handlers are attached before SubscribeInAppPurchases and loadStore are
            // called at the end, so they are in place when the store starts reporting.
            Bridge.addEventListener("ON_PRODUCT_PURCHASED");
            Bridge.addEventListener("ON_PRODUCT_CONSUMED");
            Bridge.OnProductConsumed += onProductConsumed;

            Bridge.addEventListener("ON_BILLING_SETUP_FINISHED");
            // onBillingConnected detaches itself on its first call and then chains to product
            // retrieval.
            Bridge.OnBillingConnected += onBillingConnected;

            Bridge.EnableImmersiveMode();

            Bridge.OnTransactionComplete += onTransactionComplete;
            Bridge.SubscribeInAppPurchases();
            Bridge.loadStore();
        }

        /// <summary>
        /// successAction is not run here. It runs later, from UnlockProducts, when a success event
        /// arrives. Passing null clears any earlier callback.
        /// </summary>
        public void BuyProduct(string productId, Action<string> successAction = null)
        {
            _unlockProductResultAction = successAction;
            Bridge.buyProduct(productId);
        }

        public string GetPrice(string productIdentifier)
        {			
            // If the bridge has no entry for the id, the placeholder "-" is returned instead of a
            // price.
            if (Bridge.GetProductById (productIdentifier) != null) {
                return Bridge.GetProductById(productIdentifier).GetPrice().ToString();
            }
            return "-";
        }

        public string GetProductCurrencySymbol(string productIdentifier)
        {
            if (Bridge.getProductLocalizedPrice (productIdentifier) != null) {
                // Captures the first run of characters that are not digits, commas, periods or
                // spaces. So "$0.99" gives "$" and "1,99 €" gives "€". A price made only of digits
                // and separators yields an empty string.
                Regex regex = new Regex (@"([^\d,. ]+)");
                Match match = regex.Match (Bridge.getProductLocalizedPrice (productIdentifier));
                if (match.Success) {
                    return match.Groups [1].Value;
                }
            }
            return string.Empty;
        }

        #region Productos IOS
        /// <summary>
        /// A success is routed to UnlockProducts as a purchase, never as a restore. On failure the
        /// error code picks the reaction: the two cancel-style codes are ignored, the listed
        /// billing codes all show the same failure message, and any other code shows nothing.
        /// </summary>
        void onTransactionComplete(string state, string productIdentifier, string error, bool isSuccess)
        {
            Debug.Log("onTransactionComplete - " + state.ToString() + " - " + productIdentifier + " - " + error.ToString() + " - " + isSuccess.ToString());
            if(isSuccess)
            {
                UnlockProducts(productIdentifier, false);
            }
            else
            {
                if (error == "ON_BILLING_SETUP_FINISHED"  || error == "BILLINGHELPERR_USER_CANCELLED"){
                    //Do nothing because user cancelled
                }
                else if (error == "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE"){
                    Bridge.showMessage("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
                }
                else if (error == "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED")
                {
                    Bridge.showMessage("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
                }
                else if (error == "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" || error == "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" ||  error == "BILLING_RESPONSE_RESULT_ERROR" || error == "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED"){
                    Bridge.showMessage("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
                }
            }
        }
        #endregion
        #region Productos Android
        /// <summary>
        /// Mirrors onTransactionComplete step for step. This is the handler attached to the
        /// consumption event in Awake, while onTransactionComplete is attached to the transaction
        /// event.
        /// </summary>
        public void onProductConsumed(bool isSuccess, string productIdentifier, string error)
        {
            Debug.Log("onProductConsumed - " + isSuccess.ToString());
            if (isSuccess)
            {
                UnlockProducts(productIdentifier, false);
            }
            else
            {
                if (error == "ON_BILLING_SETUP_FINISHED"  || error == "BILLINGHELPERR_USER_CANCELLED") {
                    //Do nothing because user cancelled
                } else if(error == "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE") {
                    Bridge.showMessage ("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
                } else if (error == "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED")
                {
                    Bridge.showMessage("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
                } else if (error == "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" || error == "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" || error == "BILLING_RESPONSE_RESULT_ERROR" || error == "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED") {
                    Bridge.showMessage ("Purchase Failed", "An error occurred while handling your purchase. Please try again later.");
                }
            }
        }
        #endregion
        /// <summary>
        /// Shows a success or failure dialog, then forwards the result to the restore callback if
        /// one is set.
        /// </summary>
        void onRestoreComplete(bool resultIsSucceeded)
        {
            Debug.Log("onRestoreComplete - " + resultIsSucceeded);

            if(resultIsSucceeded)
            {
                Bridge.showMessage("Restore Succeeded", "Your purchases has been restored successfully.");
            }
            else
            {
                Bridge.showMessage("Restore Failed", "An error occurred while restoring your purchases. Please try again later.");
            }

            if(_restoreProductResultAction != null)
            {
                _restoreProductResultAction(resultIsSucceeded);
            }
        }

        private void UnlockProducts(string productIdentifier, bool isRestore)
        {
            // Fetched before the callbacks run and used only for the analytics price and currency
            // code.
            ProductTemplate product = Bridge.GetProductById (productIdentifier);

            if (!isRestore)
            {
                if(_unlockProductResultAction != null)
                {
                    _unlockProductResultAction.Invoke(productIdentifier);
                }
            }
            else 
            {
                if(_unlockProductRestoreResultAction != null)
                {
                    _unlockProductRestoreResultAction(productIdentifier);
                }          
            }

            if (!isRestore)
            {
                // Analytics records a quantity of 1 under the "Store" source for purchases only;
                // restores send no event.
                AnalyticsManager.Instance.SendEventRealMoneyPurchase(productIdentifier, 1, "Store", product.GetPrice(), product.GetCurrencyCode());
            }
        }

        void onBillingConnected(bool isSuccess)
        {
            Debug.Log("onBillingConnected - " + isSuccess);
            // Detaching first makes this a one-time handler, so a later billing event does not
            // start another product retrieval.
            Bridge.OnBillingConnected -= onBillingConnected;
            if (isSuccess)
            {
                Bridge.addEventListener("ON_RETRIEVE_PRODUC_FINISHED");
                Bridge.OnRetrieveProductFinished += onRetriveProductsFinised;
                // Ownership is checked only after product details arrive, so the check is deferred
                // to onRetriveProductsFinised.
                Bridge.RetrieveProducDetails();
            }
        }

        void onRetriveProductsFinised(bool isSuccess)
        {
            Debug.Log("onRetriveProductsFinised - " + isSuccess);
            Bridge.OnRetrieveProductFinished -= onRetriveProductsFinised;

            
            //Revisa si los productos estan adquiridos al iniciar el juego, si no entonces lo deshabilita para continuar usandolo
            if (isSuccess)
            {              
                // Walks every value of InApps.Ids, not only the ids registered in Awake. An owned
                // product is unlocked in the shop and a non-owned one is passed to TryRefund, so
                // shop state follows the store after each successful retrieval. Nothing is checked
                // when retrieval fails.
                foreach (InApps.Ids item in Enum.GetValues(typeof(InApps.Ids)))
                {
                    if(Bridge.IsProductPurchased("com.om.fps.soldier.sniper.strike." + item.ToString()))
                    {
                        Debug.Log("onRetriveProductsFinised - Product " + "com.om.fps.soldier.sniper.strike." + item.ToString() + " is purchased");
                        ShopManager.Instance.UnlockInAppItem("com.om.fps.soldier.sniper.strike." + item.ToString());
                    }
                    else
                    {
                        Debug.Log("onRetriveProductsFinised - Product " + "com.om.fps.soldier.sniper.strike." + item.ToString() + " is NOT purchased");
                        ShopManager.Instance.TryRefund("com.om.fps.soldier.sniper.strike." + item.ToString());
                    }
                }
            }             
        }
        #endregion
    }
}
