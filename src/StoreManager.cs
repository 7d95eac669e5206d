using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class StoreManager
{
	GCHandle _handle;
	
	static StoreManager _instance;
	
	public delegate void ProductBoughtEvent(string product);
	public delegate void ProductErrorEvent(string product, Billing.PurchaseResult result);
	public delegate void ProductGotPriceEvent(string product);
	public delegate void ProductRestoredEvent(string[] products);
	
	
	Dictionary<string, string> prices;
	
	public ProductBoughtEvent OnProductBought;
	public ProductGotPriceEvent OnProductGotPrice;
	public ProductErrorEvent OnProductError;
	public ProductRestoredEvent OnProductRestored;

	Billing 	_billing;
	
	bool launched = false;
	
	public StoreManager ()
	{
		prices = new Dictionary<string, string>();
	}
	
	
	
	public static StoreManager Instance
	{
		get{
			if (_instance == null)
			{
				_instance = new StoreManager();
				_instance.InitBilling();
			}
			return _instance;
		}
	}
	
	public void InitBilling()
	{
		_billing = Billing.Instance;
		
		_billing.InitGoogle(Evrerel.StoreParameters.StoreKey);
		
		_billing.onBillingItemUpdated+= OnDetailsUpdated;
		_billing.onPurchaseResult+= OnPurchaseItem;
		_billing.onRestoredItems+= OnRestoredItems;
	}
	
	void Init()
	{

	    #if UNITY_ANDROID

		string unlockProducts = "evrerel.next2.refill evrerel.next2.timepack";

		string markConsumables = unlockProducts;
		_billing.MarkItemsConsumable(markConsumables);

		unlockProducts+= " evrerel.next2.endlesslives";

		
		if (_billing == null)
		{
			InitBilling();
		}

		_billing.getItemDetail(unlockProducts);
		#endif
	}
	
	public void Launch()
	{
		// Asked again at each launch: a popup opened later needs the prices announced to it too.
		
		
		
		Init();
		
		
		launched = true;
	}
	
	
	void OnDetailsUpdated(string id, string price)
	{
		Debug.Log("OnDetailsUpdated "+id+" "+price);
		OnPriceResponce(id,price);
	}
	
	void OnPurchaseItem(string id, Billing.PurchaseResult resultCode)
	{
		
		Debug.Log("StoreProvider.OnPurchaseItem " + id + " " + resultCode);
		
		if (resultCode == Billing.PurchaseResult.Purchased	|| resultCode == Billing.PurchaseResult.Owned)
		{
			
			OnBought(id);
		}
		else
		{
			if (resultCode == Billing.PurchaseResult.Error)
			{
				Debug.LogError("OnPurchaseItem.Error");
			}
			
			OnProductError(id, resultCode);
		}
	}
	public void OnRestoredItems(string[] itemIDs)
	{
		Debug.Log(" --------------> OnRestoredItems "+itemIDs);
		
		if (OnProductRestored!=null)
			OnProductRestored(itemIDs);		
	}


	public void AddProduct(string productID)
	{
		prices[productID] = null;
	}

	public void BuyProduct(string productID)
	{
		#if UNITY_ANDROID

		if (priceForProduct(productID)!=null)
		{
			_billing.purchaseItem(productID);
		}
		else
		{
			_billing.getItemDetail(productID);
		}
		#endif

	}


	public void OnPriceResponce(string product, string price)
	{
		
		prices[product] = price;
		
		
		if (OnProductGotPrice!=null)
			OnProductGotPrice(product);
		
	}
	
	public void OnBought(string product)
	{
		
		Debug.Log("<color=green> OnBought "+product+" </color>");

		if (OnProductBought!=null)
				OnProductBought(product);
		
	}
	
	
	public string priceForProduct(string productID)
	{
		if (prices.ContainsKey(productID))
		{
			return prices[productID];
		}
		
		productID = productID.ToLower();
		if (prices.ContainsKey(productID))
		{
			return prices[productID];
		}
		
		return null;
	}
	
}
