/*
 * Android IBillingPlatform that forwards each call to a Java plugin singleton. The constructor
 * creates a persistent GameObject named BillingGameObject carrying a BillingHandler. It then
 * registers that object's method names with the plugin, so native results arrive as Unity
 * messages. Init hands the plugin the current activity and the public key.
 */
using UnityEngine;

public class GooglePlayBilling : IBillingPlatform
{

	GameObject go;
		
	string gameObjectName = "BillingGameObject";
	
	AndroidJavaObject BillingPlugin;

	public GooglePlayBilling ()
	{
		// go is an instance field that is still null when the constructor runs, so this branch is
		// always taken.
		if (go == null)
        {
			go = new GameObject();
			go.name = gameObjectName;
			
			go.AddComponent<BillingHandler>();
			GameObject.DontDestroyOnLoad(go);

		}
	
		using( var billingClass = new AndroidJavaClass( "com.renranix.common.GooglePlayBilling" ) )
        {
        	BillingPlugin = billingClass.CallStatic<AndroidJavaObject>( "getInstance" );
        }
 
		// The plugin delivers replies by GameObject and method name, so these strings must match
		// gameObjectName and BillingHandler's public methods.
		BillingPlugin.Call("SetDetailsCallback", new object[] {gameObjectName, "DetailsCallback"});
        BillingPlugin.Call("SetPurchaseCallback", new object[] {gameObjectName, "PurchaseCallback"});
        BillingPlugin.Call("SetRestoreCallback", new object[] {gameObjectName, "RestoreCallback"});
	}



	public void Init (string base64PublicKey)
	{
		// The activity comes from UnityPlayer.currentActivity. Both Java handles are released once
		// the call returns.
		using( var jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) )
        {
			using (var activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				BillingPlugin.Call("Init", new object[] {activity, base64PublicKey});
			}
		}
	}

	public void getItemDetail (string itemID)
	{
		BillingPlugin.Call("queryDetailsForItem", new object[] {itemID});
	}

	public void purchaseItem (string itemID)
	{
		BillingPlugin.Call("purchaseItem", new object[] {itemID});
	}

	public void restoreItems()
	{
		BillingPlugin.Call("restoreItems");
	}

	public void setItemsConsumable(string itemIDs)
	{
		Debug.Log("setting items consumable "+itemIDs);

		BillingPlugin.Call("setItemsConsumable", new object[] { itemIDs});

	}



}
