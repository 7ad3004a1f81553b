/*
 * Registers the coin packs as consumables and the remove-ads and mode items as non-consumables,
 * starts Unity IAP with them and keeps the controller it returns. Buy can start a purchase only
 * after that; until then it shows a message instead. Each processed purchase is handed to
 * Extension.OnPurchase by its product id.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    public static Purchaser Instance { get; set; }

    // The items that Extension.OnPurchase grants.
    static readonly string[] consumables = { "rr_2000coins", "rr_5000coins", "rr_15000coins" };
    static readonly string[] nonConsumables = { "rr_remove_ads", "rr_fury_mode", "rr_dark_mode", "rr_eye_mode", "rr_invisible_mode", "rr_end_mode" };

    /// <summary>
    /// Stays null until OnInitialized runs, and stays null for good if initialisation fails, so Buy
    /// then keeps showing the store-unavailable message.
    /// </summary>
    private IStoreController controller;

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance();
        foreach (string id in consumables)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        foreach (string id in nonConsumables)
        {
            builder.AddProduct(id, ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void Buy(string item)
    {
        if (controller == null)
        {
            MessageDialog.Instance.ShowMessage("Store is not available");
            return;
        }
        controller.InitiatePurchase(item);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchasing failed to initialize: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Extension.Instance.OnPurchase(e.purchasedProduct.definition.id);
        // Complete tells Unity IAP the purchase is done once Extension has handled it; Pending
        // would leave it to be delivered again later.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        MessageDialog.Instance.ShowMessage("Purchase failed");
    }
}
