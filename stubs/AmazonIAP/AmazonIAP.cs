// Stand-in for the Amazon in-app purchasing plug-in (AmazonIAP) that World.InAppBuyShrooms calls in the
// Amazon build. Not that plug-in, and no store: billing answers unpaid. An item-data request finds no item,
// and every purchase request ends cancelled, with nothing bought and nothing charged; the purchase flow is
// then closed through World.FinishAmazonPurchase as after any finished purchase.
using UnityEngine;

public static class AmazonIAP
{
	public static void initiateItemDataRequest(string[] skus)
	{
		Debug.Log("AmazonIAP: item data request for " + string.Join(", ", skus) + ": no store, no item available");
	}

	public static void initiatePurchaseRequest(string sku)
	{
		Debug.Log("AmazonIAP: purchase request for " + sku + ": cancelled, unpaid");
		World.FinishAmazonPurchase();
	}
}
