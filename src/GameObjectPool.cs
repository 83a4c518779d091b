using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes all copies of the prefab at once, inactive. Get hands out a kept copy, or a new one when
/// none is left; Return deactivates the object and keeps it, once.
/// </summary>
public class GameObjectPool : IPool<GameObject>
{
	private GameObject prefab;

	private List<GameObject> objects;

	public GameObjectPool (GameObject _prefab, int _size)
	{
		prefab = _prefab;
		objects = new List<GameObject> (_size);
		for (int i = 0; i < _size; i++) {
			GameObject _object = Object.Instantiate (prefab);
			_object.SetActive (false);
			objects.Add (_object);
		}
	}

	public GameObject Get ()
	{
		GameObject _object;
		int count = objects.Count;
		if (count > 0) {
			_object = objects [count - 1];
			objects.RemoveAt (count - 1);
		} else {
			_object = Object.Instantiate (prefab);
		}
		_object.SetActive (true);
		return _object;
	}

	public void Return (GameObject _object)
	{
		_object.SetActive (false);
		if (!objects.Contains (_object)) {
			objects.Add (_object);
		}
	}
}
