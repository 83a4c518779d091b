/*
 * Holds a parent transform and a RoomScript field, with no methods.
 */
using UnityEngine;

public class FloorTriggerScript : MonoBehaviour 
{
	private Transform Parent;
	private RoomScript parentRoomScript;
}
