/// <summary>
/// Plain data holder for a store product as the store reports it.
/// </summary>
public class InAppPurchase {

	public InAppPurchase(string _id, string _sku, string _title, string _description, float _price, string _priceDisplay) {
		this.id = _id;
		this.sku = _sku;
		this.title = _title;
		this.description = _description;
		this.price = _price;
		this.priceDisplay = _priceDisplay;
	}

	public string id { get; set; }
	public string sku { get; set; }
	public string title { get; set; }
	public string description { get; set; }
	public float price { get; set; }
	public string priceDisplay { get; set; }

}
