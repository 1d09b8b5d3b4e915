using System;
using UnityEngine;

/// <summary>
/// Sells the feet packs through the app store, started with the product of every ProductKey.
/// The store's answers come back through the events.
/// </summary>
public class IAPurchaseManager : Singleton<IAPurchaseManager>
{
    public event Action<string, bool> OnProductPurchase;
    public event Action OnProductPurchaseFail;

    private Action<bool> onControllerInitialized;
    private bool storeAnswered = false;
    private bool storeError = false;

    /// <summary>
    /// A listener added after the store answered hears the answer at once, so the shop, which
    /// subscribes the first time it opens, still learns that the store is ready.
    /// </summary>
    public event Action<bool> OnControllerInitialized
    {
        add
        {
            onControllerInitialized += value;
            if (storeAnswered)
            {
                value(storeError);
            }
        }
        remove
        {
            onControllerInitialized -= value;
        }
    }

    void Start()
    {
        ProductKey[] keys = (ProductKey[])Enum.GetValues(typeof(ProductKey));
        string[] productIds = new string[keys.Length];
        for (int i = 0; i < keys.Length; i++)
        {
            productIds[i] = keys[i].GetKey();
        }
        AppStore.Initialize(productIds, OnStoreInitialized);
    }

    void OnStoreInitialized(bool error)
    {
        storeAnswered = true;
        storeError = error;
        if (onControllerInitialized != null)
        {
            onControllerInitialized(error);
        }
    }

    public bool IsInitialized()
    {
        return storeAnswered && !storeError;
    }

    public string GetProductPrice(string key)
    {
        return AppStore.GetPrice(key);
    }

    /// <summary>
    /// A purchase that cannot start (store not ready) fails; an unpaid one is reported canceled.
    /// </summary>
    public void BuyFeetPack(ProductKey key)
    {
        if (!IsInitialized())
        {
            if (OnProductPurchaseFail != null)
            {
                OnProductPurchaseFail();
            }
            return;
        }
        AppStore.Purchase(key.GetKey(), OnStorePurchase);
    }

    void OnStorePurchase(string productId, bool paid)
    {
        if (OnProductPurchase != null)
        {
            OnProductPurchase(productId, !paid);
        }
    }
}
