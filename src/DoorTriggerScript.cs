/*
 * Spins a pooled door trigger while it is active. When an object on layer 12 enters, it reports
 * its position to its RoomScript, places a pooled effect there and returns itself to the pool.
 * Until Activate sets the room, enters are ignored.
 */
using UnityEngine;

public class DoorTriggerScript : MonoBehaviour 
{
	private RoomScript parentRoomScript;
	
	public void Activate(RoomScript _roomScript)
	{
		parentRoomScript = _roomScript;
		// Each axis component is random in 0.1–0.9, so each trigger tumbles differently;
		// setRepeat(-1) loops the spin until Deactivate cancels it.
		LeanTween.rotateAroundLocal(gameObject, new Vector3(Random.Range(0.1f,0.9f),Random.Range(0.1f,0.9f),Random.Range(0.1f,0.9f)), 360, 2f).setRepeat(-1).setEase(LeanTweenType.linear);
	}

	public void Deactivate()
	{
		if (LeanTween.isTweening(gameObject)) LeanTween.cancel(gameObject);

		transform.parent = null;
		Manager.instance.poolManager.returnDoorTrigger(gameObject);
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == 12 && parentRoomScript != null)
		{
			parentRoomScript.PlayerTouchedDoorTrigger(transform.position);

			GameObject fxDoorTrigger = Manager.instance.poolManager.getFxRoomTrigger1();
			fxDoorTrigger.transform.position = transform.position;

			Deactivate();
		}
	}
}
