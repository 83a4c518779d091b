/*
 * While alive with a target, turns the object toward the target on each physics step and pushes
 * along its new forward direction with a constant force of 3, so it homes in gradually.
 */
using UnityEngine;

public class EnemyFollowBallScript : MonoBehaviour {

    private Transform target = null;

    private bool alive = false;

    public void Activate()
    {
        alive = true;
    }

    public void DeActivate()
    {
        alive = false;
    }

    public void SetTarget(Transform _target)
    {
        target = _target;
    }

    void FixedUpdate()
    {
        if (alive && (target != null))
        {
			transform.LookAt(target);
			GetComponent<Rigidbody>().AddForce(transform.forward * 3.0f);
        }
    }
}
