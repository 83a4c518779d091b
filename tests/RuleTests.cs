using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	[Fact]
	public void PoolKeepsAReturnedObjectOnce()
	{
		PoolManager _pool = scene.Manager.poolManager;
		GameObject _room = _pool.getRoom1();
		_pool.returnRoom1(_room);
		_pool.returnRoom1(_room);
		Assert.False(_room.activeSelf);
		GameObject _first = _pool.getRoom1();
		GameObject _second = _pool.getRoom1();
		GameObject _third = _pool.getRoom1();
		Assert.True(_first.activeSelf && _second.activeSelf && _third.activeSelf);
		Assert.True(_first != _second && _second != _third && _first != _third);
	}

	// Every text the game asks for by a written key, and every ball's title and description, has a row in the file.
	[Fact]
	public void EveryTextIsInTheLocalizationFile()
	{
		string _rows = File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "Localization.csv"));
		string _src = Path.Combine(System.AppContext.BaseDirectory, "..", "..", "..", "..", "src");
		foreach (string _file in Directory.GetFiles(_src, "*.cs")) {
			foreach (Match _key in Regex.Matches(File.ReadAllText(_file), "Localization.Get ?\\(\"([^\"]+)\"\\)")) {
				Assert.Matches("(?m)^" + Regex.Escape(_key.Groups[1].Value) + ",", _rows);
			}
		}
		foreach (int _id in scene.Manager.inventoryManager.GetInventoryItemOrder()) {
			string _name = _id == scene.Manager.inventoryManager.GetInventoryItemNoAdsId() ? "RemoveAds" : "Ball" + _id;
			Assert.Matches("(?m)^" + _name + "Title,", _rows);
			Assert.Matches("(?m)^" + _name + "Description,", _rows);
		}
	}
}
