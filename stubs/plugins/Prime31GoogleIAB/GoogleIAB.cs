// Stands in for Prime31's Google In-App Billing plugin (GoogleIAB): init, queryInventory, purchaseProduct,
// consumeProduct as GoogleInAppManager and ToggleUnlockButton call them. There is no store here: billing
// answers UNPAID. init reports billing supported; queryInventory succeeds with one GoogleSkuInfo (with a
// price string) per requested sku and no purchases; purchaseProduct fails with an "unpaid" message.
// Only a test's own call may set TestApprovePurchases; then a purchase succeeds and is owned until consumed.
// Results arrive on a later frame through GoogleIABManager's events, as the store's replies do.
using System.Collections.Generic;

public static class GoogleIAB
{
	/// <summary>Test hook: false by default and never set by game code. When true, purchaseProduct succeeds.</summary>
	public static bool TestApprovePurchases = false;

	/// <summary>Price string given to every sku the inventory query returns.</summary>
	public static string TestPrice = "$0.99";

	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
	static int orderCount;

	/// <summary>Purchases the stand-in store holds for this user (only ever filled by an approved test purchase).</summary>
	public static List<GooglePurchase> OwnedPurchases { get { return owned; } }

	public static void init(string publicKey)
	{
		GoogleIABManager.Post(() => GoogleIABManager.RaiseBillingSupported());
	}

	public static void queryInventory(string[] skus)
	{
		var skuInfos = new List<GoogleSkuInfo>();
		if (skus != null)
			foreach (string sku in skus)
				skuInfos.Add(new GoogleSkuInfo { productId = sku, price = TestPrice });
		var purchases = new List<GooglePurchase>(owned);
		GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, skuInfos));
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!TestApprovePurchases)
		{
			// Google's BILLING_RESPONSE_RESULT_USER_CANCELED is 1: the purchase was not paid for.
			GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("unpaid: purchase of " + sku + " was not paid", 1));
			return;
		}
		orderCount++;
		var p = new GooglePurchase
		{
			productId = sku,
			orderId = "TEST." + orderCount,
			developerPayload = developerPayload,
			purchaseState = GooglePurchase.GooglePurchaseState.Purchased,
			purchaseTime = System.DateTime.UtcNow.Ticks / System.TimeSpan.TicksPerMillisecond,
			purchaseToken = "token." + orderCount,
		};
		p.originalJson = LitJson.JsonMapper.ToJson(new Dictionary<string, object> {
			{ "orderId", p.orderId }, { "productId", p.productId }, { "purchaseTime", p.purchaseTime },
			{ "purchaseState", (int)p.purchaseState }, { "developerPayload", p.developerPayload ?? string.Empty },
			{ "purchaseToken", p.purchaseToken } });
		owned.Add(p);
		GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseSucceeded(p));
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase p = owned.Find(x => x.productId == sku);
		if (p == null)
		{
			GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseFailed("item not owned: " + sku));
			return;
		}
		owned.Remove(p);
		GoogleIABManager.Post(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(p));
	}

	/// <summary>Test hook: forgets every purchase and turns approval off again.</summary>
	public static void TestReset()
	{
		owned.Clear();
		TestApprovePurchases = false;
	}
}
