// Stand-in for the products set up in the Google Play console: what an inventory query lists.
using System.Globalization;

namespace Prime31
{
	static class GoogleIABCatalogue
	{
		// id, title, description, price in US dollars
		static readonly string[][] listed = {
			new[] { "removeads", "Remove Ads", "No more ads, for good", "1.99" },
		};

		// Any other id is a ball, titled by the number it ends with: "Ball 7", 0.99.
		public static GoogleSkuInfo Get(string _id)
		{
			string[] entry = null;
			foreach (string[] row in listed)
			{
				if (row[0] == _id)
				{
					entry = row;
				}
			}
			if (entry == null)
			{
				string number = _id.Substring(_id.TrimEnd("0123456789".ToCharArray()).Length);
				entry = new[] { _id, ("Ball " + number).Trim(), "A new ball to roll", "0.99" };
			}
			decimal dollars = decimal.Parse(entry[3], CultureInfo.InvariantCulture);
			return new GoogleSkuInfo { productId = _id, title = entry[1], description = entry[2], price = "$" + entry[3], priceAmountMicros = (long)(dollars * 1000000) };
		}
	}
}
