/*
 * Sells the premium upgrade through Unity IAP. Start initializes purchasing once per app run,
 * since the controller is static, and registers every id in productIds as consumable. The
 * IStoreListener callbacks either store the controller or report failures in the message panel.
 * BuyUpgrade buys the product chosen by PlayerManager.upgradeProduct, and ProcessPurchase grants
 * premium for any id containing the shared upgrade prefix and closes the upgrade panel.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class StoreManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static so the store connection outlives this component and a later instance skips
    /// initializing again.
    /// </summary>
    private static IStoreController storeController;
    private static IExtensionProvider storeExtensionProvider;

    public static string[] productIds = { "com.telrivia.dominoes.upgrade1", "com.telrivia.dominoes.upgrade2", "com.telrivia.dominoes.upgrade3", "com.telrivia.dominoes.upgrade4", "com.telrivia.dominoes.upgrade5" };

    void Start()
    {
        if (storeController == null)
            InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
            return;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add products
        foreach(string pid in productIds)
        {
            // Consumable lets the same product be bought again; premium itself is tracked by
            // PlayerManager's PlayerPrefs flag.
            builder.AddProduct(pid, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    bool IsInitialized()
    {
        return (storeController != null && storeExtensionProvider != null);
    }

    public void BuyUpgrade()
    {
        int n = PlayerManager.upgradeProduct;
        // upgradeProduct is 1-based, so the default 3 buys productIds[2]; values outside 1 to 5
        // throw.
        BuyProductID(productIds[n - 1]);
    }

    void BuyProductID(string productId)
    {
        // If purchasing is initialized, then process the purchase
        if (IsInitialized())
        {
            Product product = storeController.products.WithID(productId);

            // A null product means the id wasn't registered, and availableToPurchase being false
            // means the store didn't offer it.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                storeController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                DominoManager.dm.uiManager.dialogManager.ShowMessagesDialog("Purchase unsuccessful. Product not available for purchase.");
            }
        }
        else // Otherwise inform user of the error
        {
            DominoManager.dm.uiManager.dialogManager.ShowMessagesDialog("Purchase not iniliazed. Try restarting the app.");
        }
    }

    public void RestorePurchases()
    {

    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        storeController = controller;
        storeExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error.ToString());
        DominoManager.dm.uiManager.dialogManager.ShowMessagesDialog("Purchase initialization failed. Try restarting the app.");
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // IndexOf != -1 matches the prefix anywhere in the id, so every id in productIds
        // qualifies.
        if (args.purchasedProduct.definition.id.IndexOf("com.telrivia.dominoes.upgrade") != -1)
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            
            PlayerManager.SetPremium();
            DominoManager.dm.uiManager.dialogManager.HideUpgradeDialog();
            DominoManager.dm.uiManager.dialogManager.ShowMessagesDialog("Thank you for purchasing the upgrade. All features of the game have been activated.");
        }

        // Complete tells Unity IAP the purchase is finished so it isn't delivered again, including
        // for ids that didn't match.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        DominoManager.dm.uiManager.dialogManager.ShowMessagesDialog("Purchase failed. Please try again.");
    }
}
