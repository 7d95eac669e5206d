using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public interface IBillingPlatform
{
	void getItemDetail(string itemID);
	void purchaseItem(string itemID);
	void restoreItems();
}
