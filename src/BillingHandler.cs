/*
 * Receives the native plugin's replies as Unity messages on the BillingHandler component, decodes
 * each reply into fields and forwards them to the Billing singleton. A purchase reply's second
 * field is read as a number and cast to a PurchaseResult.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BillingHandler : MonoBehaviour
{
	
	public BillingHandler()
	{
	}

	public void DetailsCallback(string msg)
	{
		string[] res = processMessageString(msg);
		string itemID = res[0];
		string price = res[1];
		
		Billing.Instance.OnDetailsUpdated(itemID,price);
		
	}
	
	public void PurchaseCallback(string msg)
	{
		string[] res = processMessageString(msg);
		string itemID = res[0];
		Int16 resultCode = Convert.ToInt16(res[1]);
		
		Billing.Instance.OnPurchaseItem(itemID,(Billing.PurchaseResult)resultCode);
		
	}
	
	public void RestoreCallback(string msg)
	{
		string[] res = processMessageString(msg);
		Billing.Instance.OnRestoreItems(res);
	}
	
	/// <summary>
	/// Messages are length-prefixed: each field is a word count followed by that many words. For "1
	/// item.a 2 1.99 EUR", sa is [1,item.a,2,1.99,EUR]. First l=1 gives "item.a" and n=2. Then l=2
	/// gives "1.99 EUR" and n=5, which ends the loop.
	/// </summary>
	private string[] processMessageString(string msg) 
	{
		if (string.IsNullOrEmpty(msg))
		{
			return new string[0];
		}
		
		var sa = msg.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		var sl = new List<string>();
		
		var n = 0;
		do
		{
			var l = Convert.ToInt16(sa[n]);
			sl.Add(string.Join(" ", sa, n + 1, l));
			n += l + 1;
		}
		while (n < sa.Length);
		
		return sl.ToArray();
    }
	
}
