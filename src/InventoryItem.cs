/// <summary>
/// Plain data holder for a shop item; only locked changes after creation.
/// </summary>
public class InventoryItem {

	public InventoryItem(int _id, string _iapId, string _name, string _description, bool _locked) {
		this.id = _id;
		this.iapId = _iapId;
		this.name = _name;
		this.description = _description;
		this.locked = _locked;
	}

	public int id { get; set; }
	public string iapId { get; set; }
	public string name { get; set; }
	public string description { get; set; }
	public bool locked { get; set; }

}
