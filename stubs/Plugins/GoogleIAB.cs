/*
 * Stand-in for Google Play billing (Prime31's GoogleIAB plugin): it answers unpaid. Billing is
 * supported, the player owns nothing, and every purchase fails as unpaid. GoogleIAB.Store is the
 * billing service as the device sees it; only a test puts a paid one in its place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string packageName;
	public string orderId;
	public string productId;
	public long purchaseTime;
	public string purchaseToken;
	public string signature;
	public string originalJson;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
	public long priceAmountMicros;
	public string priceCurrencyCode;
}

public class GoogleIABStore
{
	public const string UNPAID_ERROR = "Purchase failed: no payment was made (billing stand-in)";

	public virtual void query_inventory(string[] skus)
	{
		GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public virtual void purchase(string sku)
	{
		GoogleIABManager.purchaseFailed(UNPAID_ERROR);
	}

	public virtual void consume(string sku)
	{
		GoogleIABManager.consumePurchaseFailed("Item not owned: " + sku);
	}
}

public static class GoogleIAB
{
	public static GoogleIABStore Store = new GoogleIABStore();

	public static void init(string public_key)
	{
		Debug.Log("[GoogleIAB] init");
		GoogleIABManager.billingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("[GoogleIAB] queryInventory " + string.Join(",", skus));
		Store.query_inventory(skus);
	}

	public static void purchaseProduct(string sku)
	{
		Debug.Log("[GoogleIAB] purchaseProduct " + sku);
		Store.purchase(sku);
	}

	public static void consumeProduct(string sku)
	{
		Debug.Log("[GoogleIAB] consumeProduct " + sku);
		Store.consume(sku);
	}
}

// The plugin's callbacks. As the plugin's do, they arrive on the next frame.
public static class GoogleIABManager
{
	private const string CALLBACK_OBJECT_NAME = "GoogleIABManager";

	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	public static void billingSupported() { post(() => billingSupportedEvent); }
	public static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { post(() => queryInventorySucceededEvent, purchases, skus); }
	public static void purchaseSucceeded(GooglePurchase purchase) { post(() => purchaseSucceededEvent, purchase); }
	public static void purchaseFailed(string error) { post(() => purchaseFailedEvent, error); }
	public static void consumePurchaseSucceeded(GooglePurchase purchase) { post(() => consumePurchaseSucceededEvent, purchase); }
	public static void consumePurchaseFailed(string error) { post(() => consumePurchaseFailedEvent, error); }

	private static void post(Func<Delegate> handlers, params object[] args)
	{
		GameObject callback_object = GameObject.Find(CALLBACK_OBJECT_NAME) ?? new GameObject(CALLBACK_OBJECT_NAME);
		GoogleIABCallbacks callbacks = callback_object.GetComponent<GoogleIABCallbacks>() ?? callback_object.AddComponent<GoogleIABCallbacks>();
		callbacks.m_pending.Enqueue(() =>
		{
			if (handlers() != null)
				handlers().DynamicInvoke(args);
		});
	}
}

internal class GoogleIABCallbacks : MonoBehaviour
{
	internal Queue<Action> m_pending = new Queue<Action>();

	private void Update()
	{
		for (int count = m_pending.Count; count > 0; --count)
			m_pending.Dequeue()();
	}
}
