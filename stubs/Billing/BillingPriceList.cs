// Stand-in for the Google Play store's product list: the price the billing plug-in stand-in
// (AndroidBillingPlugin) answers for each in-app product the game sells, as the store formats it.
using System.Collections.Generic;

public static class BillingPriceList
{
	public static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
		{ "evrerel.next2.refill", "$0.99" },
		{ "evrerel.next2.timepack", "$0.99" },
		{ "evrerel.next2.endlesslives", "$2.99" },
	};
}
