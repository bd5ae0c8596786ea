/*
 * Connects the game to Unity IAP. Start initializes purchasing once, registering three consumable
 * diamond products. OnInitialized stores the controller and extension provider in static fields
 * that other code, such as IAPWidget, reads for prices. BuyProductID starts an asynchronous
 * purchase whose result arrives through ProcessPurchase, which credits IAPManager and reports the
 * sale to Unity Analytics, or through OnPurchaseFailed. RestorePurchases is handled only on Apple
 * platforms.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

public class Purchaser : MonoBehaviour, IStoreListener
{
    public static IStoreController m_StoreController; // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private static string kProductIDConsumable = "consumable";
    private static string kProductIDNonConsumable = "nonconsumable";
    private static string kProductIDSubscription = "subscription";
    public static Purchaser instance;
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The controller is static, so an instance created after a successful init skips the
        // setup.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }

    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct("com.sybevel.ccdiamonds1", ProductType.Consumable);
        builder.AddProduct("com.sybevel.ccdiamonds2", ProductType.Consumable);
        builder.AddProduct("com.sybevel.ccdiamonds3", ProductType.Consumable);

        // Initialization is asynchronous; until OnInitialized runs, IsInitialized stays false, and
        // purchases and restores only log a failure.
        UnityPurchasing.Initialize(this, builder);


    }



    private bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so either being null means
        // initialization has not completed.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyConsumable()
    {
        BuyProductID(kProductIDConsumable);
    }


    public void BuyNonConsumable()
    {
        BuyProductID(kProductIDNonConsumable);
    }


    public void BuySubscription()
    {
        BuyProductID(kProductIDSubscription);
    }

    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                // Unknown ids or products the store marks unavailable are not purchased, only
                // logged.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            // Any exception is logged here and does not reach the caller.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }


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
            // The restore indicator on MarketController is shown before the request and hidden in
            // the callback, whatever the result.
            MarketController.instance.StartCoroutine("ShowRestorePurchases");
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                MarketController.instance.StartCoroutine("HideRestorePurchases");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            MarketController.instance.StartCoroutine("HideRestorePurchases");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        Debug.Log("Number of products -> " + m_StoreController.products.all.Length);
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    private static System.Action<bool> lr;
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        // Diamonds are credited before Complete is returned; Complete tells Unity IAP the
        // transaction is finished, so a consumable is not delivered again.
        IAPManager.instance.OnBoughtDiamonds(args.purchasedProduct.definition.id);
        Analytics.Transaction(
                                    args.purchasedProduct.definition.id,
            args.purchasedProduct.metadata.localizedPrice,
            args.purchasedProduct.metadata.isoCurrencyCode,
            args.purchasedProduct.receipt,
            null);
        
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id and lets IAPManager react to the failure.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        IAPManager.instance.OnFailedPurchase();
    }
}
