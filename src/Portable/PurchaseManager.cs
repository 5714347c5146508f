/*
 * Maps game product ids to store SKUs and passes checks and purchases on to AndroidPurchases.
 * AddProduct fills the map. Initialise waits for a ping before it loads the store, restores
 * transactions and subscribes to completed purchases, and it does this at most once once it
 * succeeds. BuyProduct sends GA.API events before it starts the purchase.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public static class PurchaseManager {
	
	private static bool HasInitialised = false;
	
	/// <summary>
	/// True when the mapped SKU appears in the store's list of purchasable items.
	/// </summary>
	public static bool ProductIsAvailable(string id) {
		string sku = GetSKUFromId(id);
		foreach(string s in AndroidPurchases.PurchasableItems)
			if(s == sku) return true;
        return false;
	}
	
	public static bool HasBoughtProduct(string id) {
        return AndroidPurchases.HasPurchased(GetSKUFromId(id));
	}
	public static bool HasBoughtProduct() {
        return AndroidPurchases.HasPurchased();
	}
    /// <summary>
    /// True if any listed id has been bought; an empty array gives false.
    /// </summary>
    public static bool HasBoughtProduct(string[] ids) {
        foreach(string s in ids) {
            bool hasBought = HasBoughtProduct(s);
            if(hasBought) return true;
        }
        return false;
    }
	public static void BuyProduct(string id) {
        Debug.Log("BuyProduct: "+id);
        // The event name records whether the purchase began on the shop screen.
        GA.API.Design.NewEvent("ItemPurchaseStart:" + (MainMenuGUI.GUIState == MainMenuGUI.GUIStateOptions.Purhcase ? " Shop: " : " NotShop: ") + id, 0.0f);
        GA.API.Design.NewEvent("ItemPurchase:CompletedLevels", State.TotalLevelsCompleted);
        GA.API.Design.NewEvent("ItemPurchase:TotalPlayTime", State.TotalPlayTime);
        GA.API.Design.NewEvent("ItemPurchase:TotalScore", (float)State.TotalScore);
        AndroidPurchases.PurchaseItem(GetSKUFromId(id));
	}
	public static void RestoreTransactions() {
	    AndroidPurchases.RestoreTransactions();
	}
	
	/*Initialising*/
	private static void Initialise2() {
		AndroidPurchases.Load();
        AndroidPurchases.RestoreTransactions();
		AndroidPurchases.purchaseCompleted += AndroidPurchases_purchaseCompleted;
    }
	/// <summary>
	/// Completing the purchase mapped to the id Skip5 adds five skips.
	/// </summary>
	private static void AndroidPurchases_purchaseCompleted(string productID)
	{
		if(productID == GetSKUFromId("Skip5")) 
		{
			Debug.Log("Has given skips");
			State.SkipsLeft += 5;
		}
	}

    private static Dictionary<string, string> IdMap = new Dictionary<string, string>();

    /// <summary>
    /// An unknown id logs a warning and returns an empty string instead of throwing.
    /// </summary>
    private static string GetSKUFromId(string id) {
        try {
            return IdMap[id];
        } catch (System.Collections.Generic.KeyNotFoundException) {
            Debug.LogWarning("SKU for "+id+" not found in IdMap dictionary.");
            return string.Empty;
        }
    }

    /// <summary>
    /// The first mapping for an id is kept; later ones only log a warning.
    /// </summary>
    public static void AddProduct(string id, string SKU) {
        if(!IdMap.ContainsKey(id)) {
            IdMap.Add(id,SKU);
        } else {
            Debug.LogWarning(id + " is already in the product list");
        }
    }

    /// <summary>
    /// A coroutine that polls the ping once per fixed update until it finishes or timeOut seconds
    /// of real time pass. Real time keeps counting while timeScale is zero. If the ping doesn't
    /// finish, HasInitialised stays false, so a later call can try again.
    /// </summary>
    public static IEnumerator Initialise(float timeOut) {
        if (!HasInitialised)
        {
            Ping p = MiscMethods.ping();
            float timer = Time.realtimeSinceStartup;
            while (!p.isDone && ((Time.realtimeSinceStartup - timer) < timeOut))
            {
                yield return new WaitForFixedUpdate();
            }
            if (p.isDone)
            {
                Initialise2();
                HasInitialised = true;
            }
        }
	}
}
