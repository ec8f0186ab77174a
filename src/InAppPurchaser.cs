/*
 * Connects the game's purchases to Unity IAP. Start calls InitializePurchasing only while the
 * static controller is null. UnityPurchasing later calls OnInitialized, which stores the
 * controller and extension provider in static fields shared by every instance. Until both are set,
 * buying and restoring do nothing. ProcessPurchase maps the purchased product's id back to diamond
 * package 1 to 4 or to ad removal and returns Complete in every case.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These IDs are registered with the builder and compared in ProcessPurchase; package n in
    /// BuyDiamonds and CompletedPurchase corresponds to kProductIDDiamondPn.
    /// </summary>
    public static string kProductIDDiamondP1 = "diamond1";
    public static string kProductIDDiamondP2 = "diamond2";
    public static string kProductIDDiamondP3 = "diamond3";
    public static string kProductIDDiamondP4 = "diamond4";
    public static string kProductIDRemoveAds = "removeads";

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    private static Action<bool> restoreCallback;

    private void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // Returns early once OnInitialized has stored both objects.
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(kProductIDDiamondP1, ProductType.Consumable);
        builder.AddProduct(kProductIDDiamondP2, ProductType.Consumable);
        builder.AddProduct(kProductIDDiamondP3, ProductType.Consumable);
        builder.AddProduct(kProductIDDiamondP4, ProductType.Consumable);
        builder.AddProduct(kProductIDRemoveAds, ProductType.Consumable);

        // Initialization is asynchronous: the outcome arrives later at OnInitialized or
        // OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyDiamonds(int package)
    {
        // Package numbers outside 1 to 4 match no case and buy nothing.
        switch (package)
        {
            case 1:
                BuyProductID(kProductIDDiamondP1);
                break;
            case 2:
                BuyProductID(kProductIDDiamondP2);
                break;
            case 3:
                BuyProductID(kProductIDDiamondP3);
                break;
            case 4:
                BuyProductID(kProductIDDiamondP4);
                break;
        }
    }

    public void BuyRemoveAds()
    {
        BuyProductID(kProductIDRemoveAds);
    }

    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // The purchase starts only if the store reports the product as available. Its result
            // comes back later through ProcessPurchase or OnPurchaseFailed, not from this call.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
            }
        }
        else
        {
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            return;
        }

        // Restoring goes through the Apple extension and runs only on iOS and macOS players; on
        // other platforms nothing happens.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            IAppleExtensions appleExtensions = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            appleExtensions.RestoreTransactions((result) =>
            {
                return;
            });

        }
        else
        {
        }
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }


    /// <summary>
    /// Ids are compared ordinally, so only an exact, case-sensitive match counts. Returning
    /// Complete tells Unity IAP that the purchase is finished, so it is not delivered again, and
    /// this includes ids that matched nothing.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDDiamondP1, StringComparison.Ordinal))
        {
            HomeManager.instance.shop.CompletedPurchase(1);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDDiamondP2, StringComparison.Ordinal))
        {
            HomeManager.instance.shop.CompletedPurchase(2);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDDiamondP3, StringComparison.Ordinal))
        {
            HomeManager.instance.shop.CompletedPurchase(3);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDDiamondP4, StringComparison.Ordinal))
        {
            HomeManager.instance.shop.CompletedPurchase(4);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDRemoveAds, StringComparison.Ordinal))
        {
            HomeManager.instance.adsPurchase.CompletedPurchase();
        }
        else
        {
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
    }
}
