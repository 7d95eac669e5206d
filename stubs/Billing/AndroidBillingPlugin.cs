// Stand-in for the game's Android billing plug-in (Java class com.renranix.common.GooglePlayBilling,
// reached through AndroidJavaClass): it answers as the plug-in does, on the next frame, with
// GameObject.Find(name).SendMessage(callback, message) to the object and method each Set*Callback named.
// A message is a list of fields, each written as its number of space-separated words and then the words
// ("1 <id> 1 <price>"), as BillingHandler reads it. Prices come from BillingPriceList. It answers unpaid:
// a purchase comes back UserCancelled and a restore finds nothing owned, unless a test sets answerPurchased.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AndroidBillingPlugin
{
	// The plug-in's result codes (the values of Billing.PurchaseResult).
	const int purchased = 0;
	const int userCancelled = 1;
	const int error = 2;
	const int owned = 7;

	static AndroidBillingPlugin instance;

	/// <summary>When true, a purchase answers Purchased instead of UserCancelled. Only tests set it.</summary>
	public static bool answerPurchased;

	string[] detailsCallback;
	string[] purchaseCallback;
	string[] restoreCallback;
	readonly HashSet<string> consumables = new HashSet<string>();
	readonly List<string> ownedItems = new List<string>();

	/// <summary>Forgets what was bought and sets answerPurchased back to false (for tests).</summary>
	public static void Reset()
	{
		answerPurchased = false;
		getInstance().ownedItems.Clear();
	}

	public static AndroidBillingPlugin getInstance()
	{
		if (instance == null)
		{
			instance = new AndroidBillingPlugin();
		}
		return instance;
	}

	public void SetDetailsCallback(string gameObjectName, string methodName)
	{
		detailsCallback = new string[] { gameObjectName, methodName };
	}

	public void SetPurchaseCallback(string gameObjectName, string methodName)
	{
		purchaseCallback = new string[] { gameObjectName, methodName };
	}

	public void SetRestoreCallback(string gameObjectName, string methodName)
	{
		restoreCallback = new string[] { gameObjectName, methodName };
	}

	public void Init(object activity, string base64PublicKey)
	{
		Debug.Log("Billing plug-in: init with " + (activity != null ? activity.GetType().Name : "no activity") + ", key of " + (base64PublicKey ?? "").Length + " characters");
	}

	/// <summary>itemIDs: ids separated by spaces; one details message for each id the price list has.</summary>
	public void queryDetailsForItem(string itemIDs)
	{
		foreach (string itemID in splitIds(itemIDs))
		{
			string price;
			if (BillingPriceList.prices.TryGetValue(itemID, out price))
			{
				answer(detailsCallback, message(itemID, price));
			}
			else
			{
				Debug.LogWarning("Billing plug-in: no product " + itemID);
			}
		}
	}

	public void purchaseItem(string itemID)
	{
		int result;
		if (itemID == null || !BillingPriceList.prices.ContainsKey(itemID))
		{
			result = error;
		}
		else if (ownedItems.Contains(itemID))
		{
			result = owned;
		}
		else if (answerPurchased)
		{
			result = purchased;
			if (!consumables.Contains(itemID))
			{
				ownedItems.Add(itemID);
			}
		}
		else
		{
			result = userCancelled;
		}
		Debug.Log("Billing plug-in: purchase " + itemID + " -> " + result);
		answer(purchaseCallback, message(itemID, result.ToString()));
	}

	public void restoreItems()
	{
		Debug.Log("Billing plug-in: restore -> " + ownedItems.Count + " owned");
		answer(restoreCallback, message(ownedItems.ToArray()));
	}

	/// <summary>itemIDs: ids separated by spaces; bought ones are used up, never owned.</summary>
	public void setItemsConsumable(string itemIDs)
	{
		foreach (string itemID in splitIds(itemIDs))
		{
			consumables.Add(itemID);
		}
	}

	static string[] splitIds(string itemIDs)
	{
		return (itemIDs ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>Each field as its word count followed by its words, all joined by spaces.</summary>
	internal static string message(params string[] fields)
	{
		return string.Join(" ", fields.Select(field => {
			string[] words = splitIds(field);
			return words.Length == 0 ? "0" : words.Length + " " + string.Join(" ", words);
		}));
	}

	/// <summary>Sends the message on the next frame, as the plug-in's UnitySendMessage does.</summary>
	static void answer(string[] callback, string message)
	{
		if (callback == null)
		{
			Debug.LogError("Billing plug-in: no callback set for " + message);
			return;
		}
		GameObject target = GameObject.Find(callback[0]);
		MonoBehaviour runner = target != null ? target.GetComponent<MonoBehaviour>() : null;
		if (runner == null || !runner.isActiveAndEnabled)
		{
			Debug.LogError("Billing plug-in: SendMessage: object " + callback[0] + " not found or has no active script");
			return;
		}
		runner.StartCoroutine(sendNextFrame(callback[0], callback[1], message));
	}

	static IEnumerator sendNextFrame(string gameObjectName, string methodName, string message)
	{
		yield return null;
		GameObject target = GameObject.Find(gameObjectName);
		if (target == null)
		{
			Debug.LogError("Billing plug-in: SendMessage: object " + gameObjectName + " not found");
			yield break;
		}
		target.SendMessage(methodName, message);
	}
}
