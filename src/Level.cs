/// <summary>
/// Plain data holder for a level of the level mode.
/// </summary>
public class Level {

	public Level(int _id, bool _locked, int _stars) {
		this.id = _id;
		this.locked = _locked;
		this.stars = _stars;
	}

	public int id { get; set; }
	public bool locked { get; set; }
	public int stars { get; set; }

}
