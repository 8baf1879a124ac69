/*
 * Connects a Unity scene to Unity IAP for three consumable coin packs and reports every outcome to
 * a Shop component on the object tagged "PurchaserDelegate". Start either begins store setup or,
 * when the static controller is already set from an earlier instance, calls OnInitialized directly
 * so the price labels are filled again. A delayed check seven seconds after Start disables the
 * shop if setup has not finished by then. Once initialized, the Buy methods start purchases, and
 * the store answers through ProcessPurchase or OnPurchaseFailed. ProcessPurchase maps the product
 * id to a Shop index and hands the grant to the Shop.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace CompleteProject{
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Static, so it outlives this component and is shared by all instances. It is set only in
        /// OnInitialized, and together with the extension provider it decides IsInitialized.
        /// </summary>
        private static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;

        /// <summary>
        /// Both the store configuration and the purchase mapping read these ids, so editing one
        /// changes both what is registered and what ProcessPurchase recognises.
        /// </summary>
        public static string kProductIDCoins1 = "coins2000";
        public static string kProductIDCoins2 = "coins4500";
        public static string kProductIDCoins3 = "coins7000";

        private static Purchaser Instance;
        /// <summary>
        /// Each entry point looks this up again by tag when it is null, so none of them depends on
        /// Start having run first.
        /// </summary>
        private GameObject IAPDelegate;

        void Awake()
        {


        }

        void Start()
        {
            if (IAPDelegate == null)
            {
                IAPDelegate = GameObject.FindGameObjectWithTag("PurchaserDelegate");
            }


            // A controller that is already set means an earlier instance finished setup; replaying
            // OnInitialized refreshes the labels without initializing the store twice.
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
            else
            {
                OnInitialized(m_StoreController, m_StoreExtensionProvider);
            }

            // invoke error if can't connect
            Invoke("ShowConnectionError", 7f);
        }

        /// <summary>
        /// Runs once through Invoke and is never cancelled. After a successful setup, the
        /// IsInitialized guard turns it into a no-op.
        /// </summary>
        private void ShowConnectionError()
        {
            if (!IsInitialized())
            {
                if (IAPDelegate == null)
                {
                    IAPDelegate = GameObject.FindGameObjectWithTag("PurchaserDelegate");
                }
                IAPDelegate.GetComponent<Shop>().toggleIAPProducts(false);
                IAPDelegate.GetComponent<Shop>().showErrorPopup(1);
            }

        }



        /// <summary>
        /// Registers the three ids as consumables. Initialize is asynchronous: the result arrives
        /// later in OnInitialized or OnInitializeFailed, not as a return value.
        /// </summary>
        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(kProductIDCoins1, ProductType.Consumable);
            builder.AddProduct(kProductIDCoins2, ProductType.Consumable);
            builder.AddProduct(kProductIDCoins3, ProductType.Consumable);
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Both references must be present. A controller without extensions still counts as not
        /// initialized.
        /// </summary>
        private bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// Each Buy method forwards one fixed id, so the coins grant always follows the id and not
        /// the button's position.
        /// </summary>
        public void BuyCoins1()
        {
            BuyProductID(kProductIDCoins1);
        }
        public void BuyCoins2()
        {
            BuyProductID(kProductIDCoins2);
        }
        public void BuyCoins3()
        {
            BuyProductID(kProductIDCoins3);
        }

        /// <summary>
        /// Only starts the purchase. Coins are granted later when the store calls ProcessPurchase.
        /// Either failure shows Shop error popup 1, but only the not-initialized branch also hides
        /// the loading panel.
        /// </summary>
        void BuyProductID(string productId)
        {
            if (IAPDelegate == null)
            {
                IAPDelegate = GameObject.FindGameObjectWithTag("PurchaserDelegate");
            }


            if (IsInitialized())
            {

                // WithID matches the cross-store id registered with the builder and yields null
                // when no such product exists, which the next check handles.
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    IAPDelegate.GetComponent<Shop>().showErrorPopup(1);
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                IAPDelegate.GetComponent<Shop>().showErrorPopup(1);
                IAPDelegate.GetComponent<Shop>().loadingPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Works only on iPhone and macOS players, where the Apple extension is used. The callback
        /// only logs its boolean result; any restored transactions are delivered through
        /// ProcessPurchase, like new purchases.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) =>
                {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        /// <summary>
        /// Stores the controller pair, which is what makes IsInitialized true, then fills the price
        /// labels and hides the loading panel. If the product collection is null, it instead
        /// disables the products and shows popup 1.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");

            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            if (IAPDelegate == null)
            {
                IAPDelegate = GameObject.FindGameObjectWithTag("PurchaserDelegate");
            }

            if (m_StoreController.products != null && IAPDelegate != null)
            {

                // Each product is tested against the three ids, by storeSpecificId first and then
                // by id. The label text comes from a fresh lookup rather than from
                // localizedProduct itself. For example, a product whose id and storeSpecificId are
                // both "coins4500" fails the first two tests, matches the third, and sets
                // coins2Text.
                foreach (Product localizedProduct in m_StoreController.products.all)
                {
                    if (localizedProduct.definition.storeSpecificId == kProductIDCoins1)
                    {
                        IAPDelegate.GetComponent<Shop>().coins1Text.GetComponent<Text>().text = m_StoreController.products.WithStoreSpecificID(kProductIDCoins1).metadata.localizedPriceString;
                    }
                    else if (localizedProduct.definition.id == kProductIDCoins1)
                    {
                        IAPDelegate.GetComponent<Shop>().coins1Text.GetComponent<Text>().text = m_StoreController.products.WithID(kProductIDCoins1).metadata.localizedPriceString;
                    }
                    else if (localizedProduct.definition.storeSpecificId == kProductIDCoins2)
                    {
                        IAPDelegate.GetComponent<Shop>().coins2Text.GetComponent<Text>().text = m_StoreController.products.WithStoreSpecificID(kProductIDCoins2).metadata.localizedPriceString;
                    }
                    else if (localizedProduct.definition.id == kProductIDCoins2)
                    {
                        IAPDelegate.GetComponent<Shop>().coins2Text.GetComponent<Text>().text = m_StoreController.products.WithID(kProductIDCoins2).metadata.localizedPriceString;
                    }
                    else if (localizedProduct.definition.storeSpecificId == kProductIDCoins3)
                    {
                        IAPDelegate.GetComponent<Shop>().coins3Text.GetComponent<Text>().text = m_StoreController.products.WithStoreSpecificID(kProductIDCoins3).metadata.localizedPriceString;
                    }
                    else if (localizedProduct.definition.id == kProductIDCoins3)
                    {
                        IAPDelegate.GetComponent<Shop>().coins3Text.GetComponent<Text>().text = m_StoreController.products.WithID(kProductIDCoins3).metadata.localizedPriceString;
                    }
                }


                IAPDelegate.GetComponent<Shop>().loadingPanel.SetActive(false);
            }
            else if (IAPDelegate != null)
            {
                IAPDelegate.GetComponent<Shop>().toggleIAPProducts(false);
                IAPDelegate.GetComponent<Shop>().showErrorPopup(1);
            }


        }

        /// <summary>
        /// Leaves the controller unset, so IsInitialized stays false and later purchases take the
        /// not-initialized branch of BuyProductID.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            if (IAPDelegate == null)
            {
                IAPDelegate = GameObject.FindGameObjectWithTag("PurchaserDelegate");
            }
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
            IAPDelegate.GetComponent<Shop>().loadingPanel.SetActive(false);
            IAPDelegate.GetComponent<Shop>().toggleIAPProducts(false);
            IAPDelegate.GetComponent<Shop>().showErrorPopup(1);
        }

        /// <summary>
        /// The loading panel is hidden before anything is checked. Pending tells Unity IAP to keep
        /// the transaction and deliver it again later; this happens when the arguments are
        /// incomplete or no Shop is found. Complete finishes the consumable. An id matching none of
        /// the three still reaches Complete, but nothing is passed to the Shop.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (IAPDelegate == null)
            {
                IAPDelegate = GameObject.FindGameObjectWithTag("PurchaserDelegate");
            }


            if (IAPDelegate != null)
            {
                IAPDelegate.GetComponent<Shop>().loadingPanel.SetActive(false);
            }

            Debug.Log("STARTING PROCESS PURCHASE");

            if (args == null || args.purchasedProduct == null || args.purchasedProduct.definition == null || args.purchasedProduct.definition.id == null)
            {
                return PurchaseProcessingResult.Pending;
            }

            // Ordinal comparison needs an exact, case-sensitive match. coins2000, coins4500 and
            // coins7000 map to Shop indexes 0, 1 and 2. selectedProduct must be set before
            // preMakePurchase, which acts on that selection.
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoins1, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("PROCESS PURCHASE: PASS. Product: '{0}'", args.purchasedProduct.definition.id));


                if (IAPDelegate != null && IAPDelegate.GetComponent<Shop>() != null)
                {
                    IAPDelegate.GetComponent<Shop>().selectedProduct = 0;
                    IAPDelegate.GetComponent<Shop>().preMakePurchase();
                }
                else
                {
                    return PurchaseProcessingResult.Pending;
                }

            }

            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoins2, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("PROCESS PURCHASE: PASS. Product: '{0}'", args.purchasedProduct.definition.id));


                if (IAPDelegate != null && IAPDelegate.GetComponent<Shop>() != null)
                {
                    IAPDelegate.GetComponent<Shop>().selectedProduct = 1;
                    IAPDelegate.GetComponent<Shop>().preMakePurchase();
                }
                else
                {
                    return PurchaseProcessingResult.Pending;
                }

            }

            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDCoins3, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("PROCESS PURCHASE: PASS. Product: '{0}'", args.purchasedProduct.definition.id));


                if (IAPDelegate != null && IAPDelegate.GetComponent<Shop>() != null)
                {
                    IAPDelegate.GetComponent<Shop>().selectedProduct = 2;
                    IAPDelegate.GetComponent<Shop>().preMakePurchase();
                }
                else
                {
                    return PurchaseProcessingResult.Pending;
                }

            }

            Debug.Log("FINISH PURCHASE");
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Hides the loading panel in every case. Error popup 0 is shown for any reason except
        /// UserCancelled, so a cancellation closes silently.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            if (IAPDelegate == null)
            {
                IAPDelegate = GameObject.FindGameObjectWithTag("PurchaserDelegate");
            }
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

            IAPDelegate.GetComponent<Shop>().loadingPanel.SetActive(false);

            if (!failureReason.Equals(PurchaseFailureReason.UserCancelled))
            {
                IAPDelegate.GetComponent<Shop>().showErrorPopup(0);
            }
        }
    }
}
