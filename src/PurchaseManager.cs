/*
 * Sells coin packs, a starter pack, a double-coins upgrade and ad removal through Unity
 * Purchasing. Start initializes the store once per process: the controller and extension provider
 * are static, so later instances reuse them. OnInitialized stores both and sets
 * DataManager.isAdActive from the ad-removal receipt. Each Buy method plays a click and calls
 * BuyProductID, which starts a purchase only when the store is ready. The result arrives later in
 * ProcessPurchase, which grants the reward, refreshes the UI, syncs and saves, or in
 * OnPurchaseFailed, which only logs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so later instances and reloaded scenes reuse them; they stay null until
    /// OnInitialized runs.
    /// </summary>
    private static IStoreController m_StoreController; // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    //Your products IDs. They should match the ids of your products in your store.
    public static string bag_of_coins_001 = "bag_of_coins_001";
    /// <summary>
    /// These ids both register the products and are matched in ProcessPurchase with an ordinal,
    /// case-sensitive comparison.
    /// </summary>
    public static string double_coins_001 = "double_coins_001";
    public static string pile_of_coins_001 = "pile_of_coins_001";
    public static string pouch_of_coins_001 = "pouch_of_coins_001";
    public static string stack_of_coins_001 = "stack_of_coins_001";
    public static string starter_pack_001 = "starter_pack_001";
    public static string remove_ads_001 = "remove_ads_001";

    /*************** FOR USER INTERFACE********************/
    #region USER_INTERFACE

    [Header("Store")]
    public Text txtStarterPackTitle;
    public Text txtStarterPackDescription;
    public Text txtStackOfCoinsTitle;
    public Text txtStackOfCoinsDescription;
    public Text txtPileOfCoinsTitle;
    public Text txtPileOfCoinsDescription;
    public Text txtPouchOfCoinsTitle;
    public Text txtPouchOfCoinsDescription;
    public Text txtBagOfCoinsTitle;
    public Text txtBagOfCoinsDescription;
    public Text txtDoubleCoinsTitle;
    public Text txtDoubleCoinsDescription;
    public Text txtNoAds;

    public Text txtStarterPackPrice;
    public Text txtStackOfCoinsPrice;
    public Text txtPileOfCoinsPrice;
    public Text txtPouchOfCoinsPrice;
    public Text txtBagOfCoinsPrice;
    public Text txtDoubleCoinsPrice;
    public Text txtNoAdsPrice;

    string strStarterPack = "1000 coins, 10 superballs, 10 coin magnets";
    string strStackOfCoins = "5000 coins";
    string strPileOfCoins = "15000 coins";
    string strPouchOfCoins = "30000 coins";
    string strBagOfCoins = "60000 coins";
    string strDoubleCoins = "Double the number of coins you collect";
    /// <summary>
    /// Shown right after an ad-removal purchase; adActiveTick is the marker set from the receipt at
    /// initialization.
    /// </summary>
    public GameObject noAdTick;

    public GameManager gm;
    public GameObject dbManager;
    public Text txtCoins;
    public GameObject msgContainer;
    public GameObject adActiveTick;
    #endregion USER_INTERFACE
    /*************** FOR USER INTERFACE********************/


    void Start()
    {
        // The message box starts hidden. Initialization runs only when no static controller exists
        // yet.
        msgContainer.SetActive(false);
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    // Here you can set up your initial products.
    public void InitializePurchasing()
    {
        // Stops a second Initialize call once both references are set.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Consumables can be bought again and again. Ad removal is non-consumable, so the store
        // keeps its receipt for isAdPurchased. The one-time effect of double coins is kept in
        // DataManager.isDoubleCoinPurchased.
        builder.AddProduct(starter_pack_001, ProductType.Consumable);
        builder.AddProduct(stack_of_coins_001, ProductType.Consumable);
        builder.AddProduct(pile_of_coins_001, ProductType.Consumable);
        builder.AddProduct(pouch_of_coins_001, ProductType.Consumable);

        builder.AddProduct(bag_of_coins_001, ProductType.Consumable);
        builder.AddProduct(double_coins_001, ProductType.Consumable);
        builder.AddProduct(remove_ads_001, ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Reports true only when the store holds a receipt for ad removal. It dereferences
    /// m_StoreController, so it must run after initialization, as OnInitialized does.
    /// </summary>
    public bool isAdPurchased()
    {
        Product product = m_StoreController.products.WithID(remove_ads_001);
        if (product != null && product.hasReceipt)
        {
            return true;
        }
        return false;
    }
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    #region CoinPack

    public void BuyBagOfCoins()
    {
        MusicHolder.instance.PlaySound("ButtonClick");
        BuyProductID(bag_of_coins_001);
    }
    public void BuyDoubleCoins()
    {
        // A flag of 1 means the upgrade is owned, so the button does nothing.
        if (DataManager.isDoubleCoinPurchased == 1)
        {
            return;
        }
        MusicHolder.instance.PlaySound("ButtonClick");
        BuyProductID(double_coins_001);
    }

    public void BuyPileOfCoins()
    {
        MusicHolder.instance.PlaySound("ButtonClick");
        BuyProductID(pile_of_coins_001);
    }

    public void BuyPouchOfCoins()
    {
        MusicHolder.instance.PlaySound("ButtonClick");
        BuyProductID(pouch_of_coins_001);
    }

    public void BuyStackOfCoins()
    {
        MusicHolder.instance.PlaySound("ButtonClick");
        BuyProductID(stack_of_coins_001);
    }

    public void BuyStarterPack()
    {
        MusicHolder.instance.PlaySound("ButtonClick");
        BuyProductID(starter_pack_001);
    }

    public void BuyRemoveAds()
    {
        // An isAdActive of 0 means ads are already removed, either by a purchase or at
        // initialization, so the button does nothing.
        if (DataManager.isAdActive == 0)
        {
            return;
        }
        MusicHolder.instance.PlaySound("ButtonClick");
        BuyProductID(remove_ads_001);
    }
    #endregion CoinPack

    /// <summary>
    /// Starts a store purchase only if the store is initialized and the product exists and is
    /// available; otherwise it just logs.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
        }
    }

    //
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Runs on every initialization, so the store receipt, not the saved flag, decides the ad
        // state and the tick and price display.
        if (!isAdPurchased())
        {
            adActiveTick.SetActive(false);
            txtNoAdsPrice.gameObject.SetActive(true);
            DataManager.isAdActive = 1;
        }
        else
        { 
            adActiveTick.SetActive(true);
            txtNoAdsPrice.gameObject.SetActive(false);
            DataManager.isAdActive = 0;
        }
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Grants the reward for the purchased id. Example: pile_of_coins_001 with 2000 coins gives
    /// 17000, updates the label and shows message 2. Each product uses message index 0 to 6 in
    /// branch order.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, starter_pack_001, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Besides coins, the starter pack adds 10 to both superBallInHand and
            // speedBreakerInHand.
            DataManager.coins += 1000;
            DataManager.superBallInHand += 10;
            DataManager.speedBreakerInHand += 10;
            // The shop's own coin label is set directly, and gm.UpdateCoins refreshes the game's
            // display.
            txtCoins.text = DataManager.coins.ToString();
            msgContainer.SetActive(true);
            msgContainer.GetComponent<MsgContainer>().ShowMessage(0);
            gm.UpdateCoins();
            gm.UpdatePowerUpScore();
            // The DB object is activated before its UpdateDataToServer is called, and the local
            // save comes last.
            dbManager.SetActive(true);
            dbManager.GetComponent<DBManager>().UpdateDataToServer();
            DataManager.SaveData();

        }
        // A consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, stack_of_coins_001, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            DataManager.coins += 5000;
            txtCoins.text = DataManager.coins.ToString();
            msgContainer.SetActive(true);
            msgContainer.GetComponent<MsgContainer>().ShowMessage(1);
            gm.UpdateCoins();
            dbManager.SetActive(true);
            dbManager.GetComponent<DBManager>().UpdateDataToServer();
            DataManager.SaveData();
        }
        // A consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, pile_of_coins_001, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            DataManager.coins += 15000;
            txtCoins.text = DataManager.coins.ToString();
            msgContainer.SetActive(true);
            msgContainer.GetComponent<MsgContainer>().ShowMessage(2);
            gm.UpdateCoins();
            dbManager.SetActive(true);
            dbManager.GetComponent<DBManager>().UpdateDataToServer();
            DataManager.SaveData();
        }
        // A consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, pouch_of_coins_001, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            DataManager.coins += 30000;
            txtCoins.text = DataManager.coins.ToString();
            msgContainer.SetActive(true);
            msgContainer.GetComponent<MsgContainer>().ShowMessage(3);
            gm.UpdateCoins();
            dbManager.SetActive(true);
            dbManager.GetComponent<DBManager>().UpdateDataToServer();
            DataManager.SaveData();
        }
        // A consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, bag_of_coins_001, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            DataManager.coins += 60000;
            txtCoins.text = DataManager.coins.ToString();
            msgContainer.SetActive(true);
            msgContainer.GetComponent<MsgContainer>().ShowMessage(4);
            gm.UpdateCoins();
            dbManager.SetActive(true);
            dbManager.GetComponent<DBManager>().UpdateDataToServer();
            DataManager.SaveData();
        }
        // The double coins product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, double_coins_001, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Only sets the ownership flag; no coins are added.
            DataManager.isDoubleCoinPurchased = 1;
            msgContainer.SetActive(true);
            msgContainer.GetComponent<MsgContainer>().ShowMessage(5);
            gm.UpdateCoins();
            dbManager.SetActive(true);
            dbManager.GetComponent<DBManager>().UpdateDataToServer();
            DataManager.SaveData();
        }
        // Or ... a non-consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, remove_ads_001, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Turns ads off and hides the price by disabling its Text component, while
            // OnInitialized hides the price's whole GameObject.
            DataManager.isAdActive = 0;
            msgContainer.SetActive(true);
            msgContainer.GetComponent<MsgContainer>().ShowMessage(6);
            txtNoAdsPrice.enabled = false;
            noAdTick.SetActive(true);
            dbManager.SetActive(true);
            dbManager.GetComponent<DBManager>().UpdateDataToServer();
            DataManager.SaveData();
        }

        // Or ... an unknown product has been purchased by this user.
        else
        {
            // An unknown id is only logged; the method still returns Complete below.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// No state changes here; rewards are granted only in ProcessPurchase.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
