// Stands in for Prime31's GooglePurchase: one purchase record of the store (id, order, state and the
// original JSON receipt that ToggleUnlockButton sends to the verification server).
public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string orderId;
	public string productId;
	public string developerPayload;
	public long purchaseTime;
	public GooglePurchaseState purchaseState;
	public string purchaseToken;
	public string signature;
	public string originalJson;

	public override string ToString()
	{
		return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, purchaseState: {2}", productId, orderId, purchaseState);
	}
}
