/*
 * IBillingPlatform without a native plugin. It calls its own BillingHandler directly, encoding
 * replies in the length-prefixed format that the handler parses.
 */
using UnityEngine;
using System.Collections;

public class UnityEditorTestBilling : IBillingPlatform {


	GameObject go;
	
	BillingHandler bHandler;
	
	
	public UnityEditorTestBilling ()
	{
		if (go == null)
        {
			go = new GameObject();
			go.name = "BillingGameObject";
			
			bHandler = go.AddComponent<BillingHandler>();
			GameObject.DontDestroyOnLoad(go);


		}
		
	}
	
	public void Init (string base64PublicKey)
	{}



    public void getItemDetail(string itemID)
    {
		string[] itemIDs = itemID.Split(new char[]{' '});
		
		foreach (string i in itemIDs)
		{
			// For item.a this sends "1 item.a 1 TestPrice ", which decodes to [item.a, TestPrice].
			bHandler.DetailsCallback("1"+" "+i+" "+"1"+" "+"TestPrice"+" ");
		}
    }

    public void purchaseItem(string itemID)
    {

		bHandler.StartCoroutine(StoreAnswer(itemID));

    }
	

	
	IEnumerator StoreAnswer(string itemID)
	{
		
		yield return new WaitForSeconds(0.3f);
		
		// After 0.3 seconds this decodes to the item id and code 0, which is
		// PurchaseResult.Purchased.
		bHandler.PurchaseCallback("1"+" "+itemID+" "+"1"+" "+"0");
		
		yield return null;
	}

	
	
	
	public void restoreItems()
	{
		
		bHandler.StartCoroutine(RestoreAnswer());
	}

	IEnumerator RestoreAnswer()
	{
		
		yield return new WaitForSeconds(0.3f);
		

		// Always reports the same single restored item.
		bHandler.RestoreCallback("1 evrerel.next2.endlesslives");
		
		yield return null;
	}
}
