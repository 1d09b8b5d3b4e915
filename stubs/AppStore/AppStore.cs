// Stand-in for the app store's billing service (in-app purchases) that IAPurchaseManager sells
// the feet packs through. Plain: it starts with the product ids it is given, prices them with
// fixed values, and answers each call a second later, as a store over the network would. Every
// purchase answers unpaid (cancelled) unless a test's own call sets PayForTests.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AppStore
{
    /// <summary>Set only by a test: purchases answer paid instead of cancelled.</summary>
    public static bool PayForTests = false;

    private static readonly string[] Prices = { "$0.99", "$1.99", "$4.99", "$9.99" };
    private static readonly Dictionary<string, string> priceById = new Dictionary<string, string>();

    /// <summary>Starts the store with these products; onInitialized(error) comes a second later.</summary>
    public static void Initialize(string[] productIds, Action<bool> onInitialized)
    {
        priceById.Clear();
        for (int i = 0; i < productIds.Length; i++)
        {
            priceById[productIds[i]] = Prices[Math.Min(i, Prices.Length - 1)];
        }
        Later(() => onInitialized(false));
    }

    public static string GetPrice(string productId)
    {
        string price;
        return priceById.TryGetValue(productId, out price) ? price : "";
    }

    /// <summary>onDone(productId, paid) comes a second later.</summary>
    public static void Purchase(string productId, Action<string, bool> onDone)
    {
        bool paid = PayForTests;
        Later(() => onDone(productId, paid));
    }

    private static void Later(Action answer)
    {
        GameObject go = new GameObject("AppStore");
        AppStoreAnswer runner = go.AddComponent<AppStoreAnswer>();
        runner.StartCoroutine(runner.Answer(answer));
    }

    private class AppStoreAnswer : MonoBehaviour
    {
        public IEnumerator Answer(Action answer)
        {
            yield return new WaitForSeconds(1f);
            answer();
            Destroy(gameObject);
        }
    }
}
