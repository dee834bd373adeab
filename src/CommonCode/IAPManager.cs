/*
 * Wraps Unity IAP in a persistent singleton that registers products, starts purchases and restores
 * them. A purchase started through iap reports to one-shot success or fail delegates. A purchase
 * arriving with no pending iap call, such as a restored one, goes by product ID to the callback
 * given to init. OnInitialized must have set Controller and Extensions before iap or restore is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CommonCode
{
    public class IAPManager : MonoBehaviour, IStoreListener
    {
        public static IAPManager Instance;
        public IStoreController Controller;
        public IExtensionProvider Extensions;
        [HideInInspector]
        public bool Initialized = false;
        
        /// <summary>
        /// Receives the product ID of each purchase not started through iap; the game uses it to
        /// record ownership.
        /// </summary>
        private Action<string> ConfigAfterRestore;
        
        private Action OnIAPSuccess;
	    private Action OnRestoreFinish;
	    private Action OnIAPFail;
	    //purchase not restore process purchase
	    private bool IsPurchase = false;

        static IAPManager()
        {
            GameObject container = new GameObject();
            Instance = container.AddComponent<IAPManager>();
            DontDestroyOnLoad(container);
        }

        
        public void init(Dictionary<string, ProductType> products,Action<String> configAfterRestore)
        {
            ConfigAfterRestore = configAfterRestore;
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Each key is a store product ID, and its value tells the store the product's type.
            foreach (var key in products.Keys)
            {
                builder.AddProduct(key, products[key]);
            }
            // Runs asynchronously. The result arrives through OnInitialized or OnInitializeFailed
            // on this listener.
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("IAPManager OnInitialized");

            // Only this callback sets these fields, so after a failed initialization Controller
            // stays null.
            Initialized = true;
            Controller = controller;
            Extensions = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("IAPManager OnInitializeFailed " +error);
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason p)
        {
            Debug.Log("IAPManager OnPurchaseFailed " + product +" "+ p);

            if (OnIAPFail!=null)
            {
                OnIAPFail();
                OnIAPFail = null;
            }
        }
        
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("IAPManager ProcessPurchase " + e.purchasedProduct.definition.id);
            
            // True only between an iap call and the processing of its purchase. Any other purchase
            // is treated as restored.
            if (IsPurchase)
            {
                IsPurchase = false;
                if (OnIAPSuccess!=null)
                {
                    OnIAPSuccess();
                    OnIAPSuccess = null;
                }
            }
            else
            {
                restoreFinish(e.purchasedProduct.definition.id);
            }

            // Complete tells Unity IAP that the transaction is finished, so it is not delivered
            // again.
            return PurchaseProcessingResult.Complete;
        }

        public void iap(string id, Action onIAPSuccess, Action onIAPFail)
        {
            Debug.Log("IAPManager iap " + id);
            OnIAPSuccess = onIAPSuccess;
            OnIAPFail = onIAPFail;
            // Set before InitiatePurchase so that ProcessPurchase sends the result to
            // onIAPSuccess.
            IsPurchase = true;
            Controller.InitiatePurchase(id);
        }

        public void restore(Action onRestoreFinish)
        {
            OnRestoreFinish = onRestoreFinish;
            // Uses the Apple store extension. Restored products arrive one at a time through
            // ProcessPurchase; this callback only reports that the restore has ended, whether or
            // not it succeeded.
            Extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result =>
            {
                if(result){
                    Debug.Log("IAPManager restore success");
                }
                else{
                    Debug.Log("IAPManager restore fail");
                }

                if (OnRestoreFinish!=null)
                {
                    OnRestoreFinish();
                    OnRestoreFinish = null;
                }
            }));
        }

        public void restoreFinish(string id)
        {
            Debug.Log("IAPManager onRestoreFinish "+id);
            if (ConfigAfterRestore!=null)
            {
                ConfigAfterRestore(id);
            }
        }
    }
}
