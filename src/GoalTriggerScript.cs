/*
 * Raises the static OnGoalTriggerTouched event when an object on layer 12 enters; Deactivate
 * detaches the trigger and returns it to the pool. The event carries no data, so listeners can't
 * tell which goal fired.
 */
using UnityEngine;

public class GoalTriggerScript : MonoBehaviour {

    public delegate void GoalTriggerTouched();
    public static event GoalTriggerTouched OnGoalTriggerTouched;

    public void Deactivate()
	{
		transform.parent = null;
		Manager.instance.poolManager.returnGoalTrigger(gameObject);
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == 12)
		{
            if (OnGoalTriggerTouched != null)
            {
                OnGoalTriggerTouched();
            }
		}
	}
}
