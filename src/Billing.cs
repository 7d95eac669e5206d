/*
 * Single entry point for in-app billing. Item-detail, purchase and restore requests go to an
 * IBillingPlatform, which the constructor always sets to GooglePlayBilling. Results come back
 * through OnDetailsUpdated, OnPurchaseItem and OnRestoreItems, and each of these raises its event
 * only when a handler is subscribed. Instance creates the single object on first access.
 * InitGoogle and MarkItemsConsumable act only when the platform is GooglePlayBilling.
 */
using UnityEngine;

public class Billing
{

	public delegate void BillingPurchaseResult(string itemID, PurchaseResult resultCode);
	public delegate void BillingRestoredItems(string[] itemIDs);
	public delegate void BillingItemUpdated(string itemID, string price);
	
	/// <summary>
	/// BillingHandler casts the parsed number straight to this enum, so these values must equal the
	/// codes the platform sends. A code outside these five still casts, but it matches no name.
	/// </summary>
	public enum PurchaseResult
	{
		Purchased=0,
		UserCancelled=1,
		Error=2,
		Owned=7,
		NotOwned = 8,
	}


	IBillingPlatform impl;
		
	public Billing()
	{
		impl = new GooglePlayBilling();
	}

	public event BillingItemUpdated onBillingItemUpdated;
	public event BillingPurchaseResult onPurchaseResult;
	
	public event BillingRestoredItems onRestoredItems;

	
	static Billing _instance;
	
	/// <summary>
	/// Called by BillingHandler when the native side replies. The null check avoids invoking an
	/// event that has no subscribers.
	/// </summary>
	public void OnDetailsUpdated(string itemID, string price)
    {
		if (onBillingItemUpdated!=null)
		{
			onBillingItemUpdated(itemID, price);
		}
	}
	
	public void OnPurchaseItem(string itemID, PurchaseResult resultCode)
	{
		if (onPurchaseResult!=null)
		{	
			onPurchaseResult(itemID,  resultCode);
		}
	}
	public void OnRestoreItems(string[] itemIDs)
    {
		if (onRestoredItems!=null)
		{			
			onRestoredItems(itemIDs);
		}
	}
	
	public void getItemDetail(string itemID)
	{
		impl.getItemDetail(itemID);
	}
	
	public void purchaseItem(string itemID)
	{
		impl.purchaseItem(itemID);
		
	}
	public void restoreItems()
	{
		impl.restoreItems();
	}
	
	public static Billing Instance
	{
		get{
			if (_instance == null)
			{
				_instance = new Billing();
			}
			return _instance;
		}
	}

	public void InitGoogle (string publicKey)
	{
		if (impl is GooglePlayBilling) {
			(impl as GooglePlayBilling).Init (publicKey);
		}
		
	}

	/// <summary>
	/// itemIDs is one string passed on unchanged. StoreManager sends several IDs separated by
	/// spaces.
	/// </summary>
	public void MarkItemsConsumable(string itemIDs)
	{
		if (impl is GooglePlayBilling) {
			(impl as GooglePlayBilling).setItemsConsumable(itemIDs);
		}

	}

}
