/*
 * Stand-in for the Android billing plugin (the store's in-app billing service). Nothing is paid
 * here: a query answers with the store's listing of each asked id that the listing holds (the
 * store console's data, filled by the host) and no purchases, a purchase fails and a consume
 * fails. Every answer is raised on a later frame, as the service's are. The events are plain
 * delegate fields that the project's listener joins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string title;
	public string price;
	public string productId;
}

public static class GoogleIAB
{
	// the service's answers
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> QuerySucceeded;
	public static Action<string> QueryFailed;
	public static Action<GooglePurchase> PurchaseSucceeded;
	/// <summary>error, and whether the product is already owned</summary>
	public static Action<string, bool> PurchaseFailed;
	public static Action<GooglePurchase> ConsumeSucceeded;
	public static Action<string> ConsumeFailed;

	/// <summary>The store console's listing: title and price by product id.</summary>
	public static readonly Dictionary<string, GoogleSkuInfo> Listing = new Dictionary<string, GoogleSkuInfo>();

	static bool sBound;

	public static void init(string publicKey)
	{
		sBound = true;
		Debug.Log("GoogleIAB.init");
	}

	public static void unbindService()
	{
		sBound = false;
	}

	public static void queryInventory(string[] skus)
	{
		bool bound = sBound;
		var infos = new List<GoogleSkuInfo>();
		foreach (var id in skus)
			if (Listing.TryGetValue(id, out var sku)) infos.Add(new GoogleSkuInfo { productId = id, title = sku.title, price = sku.price });
		Host.Later(() => {
			if (!bound) QueryFailed?.Invoke("billing service not bound");
			else QuerySucceeded?.Invoke(new List<GooglePurchase>(), infos);
		});
	}

	public static void purchaseProduct(string sku)
	{
		Debug.Log("GoogleIAB.purchaseProduct " + sku);
		Host.Later(() => PurchaseFailed?.Invoke("unpaid: " + sku, false));
	}

	public static void consumeProduct(string sku)
	{
		Debug.Log("GoogleIAB.consumeProduct " + sku);
		Host.Later(() => ConsumeFailed?.Invoke("not owned: " + sku));
	}
}
