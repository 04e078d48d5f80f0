// Stands in for Prime31's GoogleSkuInfo: one product the store sells, as the inventory query returns it.
public class GoogleSkuInfo
{
	public string price;
	public string productId;

	public override string ToString()
	{
		return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price);
	}
}
