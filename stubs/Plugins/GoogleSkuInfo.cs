// Stand-in for Prime31's GoogleSkuInfo: a product's store listing.
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId;
		public string title;
		public string price;
		public string description;
		public long priceAmountMicros;
	}
}
