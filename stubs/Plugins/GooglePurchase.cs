// Stand-in for Prime31's GooglePurchase: a product the player owns.
namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
	}
}
