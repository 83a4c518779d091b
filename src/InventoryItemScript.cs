/*
 * Holds an id and a background color set in the inspector, with no behaviour.
 */
using UnityEngine;

public class InventoryItemScript : MonoBehaviour {

	public int id;
	public Color backgroundColor;

}
