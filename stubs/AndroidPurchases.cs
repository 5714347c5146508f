// Stand-in for the Android in-app billing plugin (AndroidPurchases): answers unpaid, logs each request and grants nothing.
using System.Collections.Generic;
using UnityEngine;

public static class AndroidPurchases
{
	static readonly string[] store = {
		"com.drabelia.gravitybadgers.chpt23",
		"com.drabelia.gravitybadgers.chpt45",
		"com.drabelia.gravitybadgers.skip",
		"com.drabelia.gravitybadgers.buyall",
		"com.drabelia.com.gravtiybadgers.skip"
	};
	static readonly HashSet<string> bought = new HashSet<string>();

	public static string[] PurchasableItems { get; private set; } = new string[0];

	public static event System.Action<string> purchaseCompleted;

	public static void Load()
	{
		PurchasableItems = (string[])store.Clone();
		Host.Log("billing: loaded");
	}

	public static bool HasPurchased(string sku) { return sku != null && bought.Contains(sku); }

	public static bool HasPurchased() { return bought.Count > 0; }

	public static void PurchaseItem(string sku) { Host.Log("billing: purchase requested " + sku); }

	public static void RestoreTransactions() { Host.Log("billing: restore requested"); }

	// For a test's own call only: nothing in the game or the host may call this; it marks the SKU bought and raises purchaseCompleted.
	public static void CompletePurchaseForTest(string sku)
	{
		bought.Add(sku);
		Host.Log("billing: purchase completed " + sku + " (test)");
		if (purchaseCompleted != null) purchaseCompleted(sku);
	}

	// For a test's own call only: back to a new process's billing: nothing bought, not loaded, no listeners.
	public static void ResetForTest() { bought.Clear(); PurchasableItems = new string[0]; purchaseCompleted = null; }
}
