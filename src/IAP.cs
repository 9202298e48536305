/*
 * Sets up Unity IAP with six consumable coin packs and acts as its store listener. Awake starts
 * initialization, and OnInitialized stores the controller, the Apple extensions and the product
 * list. Buy(index) starts a purchase. ProcessPurchase credits the coin amount mapped to the
 * product id through SaveManager, hides the loading screen and refreshes the HUD.
 * m_PurchaseInProgress blocks a second purchase until the success or failure callback clears it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Linq;

public class IAP : MonoBehaviour, IStoreListener
{
    public static IAP Instance;

    // Unity IAP objects 
    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;
    private bool m_PurchaseInProgress;
    private UnityEngine.UI.Selectable m_InteractableSelectable;

    IAppleConfiguration m_AppleConfiguration;

    public List<Product> ProductsData;

    int _currProductIndex;

    /// <summary>
    /// Maps each product id to the coins it credits. A purchased id missing from this map makes
    /// ProcessPurchase throw a KeyNotFoundException.
    /// </summary>
    Dictionary<string, int> _products = new Dictionary<string, int> {
        { "com.alvevo.icecreams.inapps.coins_1", 1000},
        { "com.alvevo.icecreams.inapps.coins_2", 5500},
        { "com.alvevo.icecreams.inapps.coins_3", 12000},
        { "com.alvevo.icecreams.inapps.coins_4", 15000},
        { "com.alvevo.icecreams.inapps.coins_5", 53000 },
        { "com.alvevo.icecreams.inapps.coins_6", 150000 }
    };

    void Awake()
    {        
        Connect();
    }

    public void Connect()
    {
        // Initialization runs only until a controller exists; Instance is claimed only by the
        // first caller.
        if (m_Controller == null)
        {
            if (Instance == null)
            {
                Instance = this;
            }

            var module = StandardPurchasingModule.Instance();

            if (Application.isEditor)
            {
                // In the editor a fake store with standard-user UI stands in for a real store.
                module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
            }

            var builder = ConfigurationBuilder.Instance(module);
            // Enumerate all Products we want to purchase.
            foreach (var product in _products.Keys)
                builder.AddProduct(product, ProductType.Consumable);
            m_AppleConfiguration = builder.Configure<IAppleConfiguration>();
            UnityPurchasing.Initialize(this, builder);
        }
    }

    #region IStoreListener implementation

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAPs initialization success");

        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

        // Buy(int) indexes into this list, so indices follow the controller's product order. The
        // list stays null until initialization succeeds.
        ProductsData = controller.products.all.ToList();

        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("IAPs initialization failed");
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("success");

        m_PurchaseInProgress = false;
        LoadingScreen.Hide();

        SaveManager.instance.SaveIntAdd(SaveData.CoinsAmount, _products[e.purchasedProduct.definition.id]);

        if (HUDManager.instance)
        {
            HUDManager.instance.UpdateTopRowInfo();
        }

        // Complete tells Unity IAP the consumable has been delivered, so it will not be sent to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
    {
        m_PurchaseInProgress = false;
        Debug.LogError("IAP failed");
        LoadingScreen.Hide();
        ShopWindow.instance.ShowPurchaseCanceledPopup();
    }

    #endregion

    public void  ShowMessage(string message)
    {

    }

    private void OnTransactionsRestored(bool success)
    {
    }

    private void OnDeferred(Product item)
    {
    }

    public void Buy(int index )
    {
        _currProductIndex = index;
        Buy(ProductsData[index]);
    }

    void Buy(Product product)
    {
        LoadingScreen.Show();

        if (m_PurchaseInProgress == true)
        {
            Debug.Log("Purchase in progress");
            return;
        }

        // Buy the item, ProcessPurchase will be called on success
        m_Controller.InitiatePurchase(product.definition.id);
        m_PurchaseInProgress = true;
    }

    /// <summary>
    /// Matches on the store-specific id and splits the localized title on '|'. It returns null when
    /// no product matches, and needs Instance to be initialized.
    /// </summary>
    public static string[] GetProductInfo(string productId)
    {
        foreach (var product in Instance.ProductsData)
        {
            if (product.definition.storeSpecificId == productId)
            {
                return product.metadata.localizedTitle.Split('|');
            }
        }
        return null;
    }
}
