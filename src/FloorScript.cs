/*
 * Calls PlayerEnteredRoom on the parent's RoomScript when an object on layer 12 collides with this
 * floor; the room is looked up once in Awake.
 */
using UnityEngine;

public class FloorScript : MonoBehaviour 
{
	private Transform Parent;
	private RoomScript parentRoomScript;
	
	void Awake()
	{
		Parent = transform.parent;
		parentRoomScript = Parent.GetComponent<RoomScript>();
	}

	void OnCollisionEnter (Collision other)
	{
		if(other.gameObject.layer == 12 && parentRoomScript != null)
		{
			parentRoomScript.PlayerEnteredRoom();
		}
	}
}
