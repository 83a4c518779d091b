/*
 * Returns this pooled particle effect to its pool once IsAlive reports it finished, checking every
 * frame. An object with no ParticleSystem is never returned.
 */
using UnityEngine;

public class FxDoorTriggerScript : MonoBehaviour 
{
	private ParticleSystem particles;

	void Awake()
	{
		particles = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		if(particles)
		{
			if(!particles.IsAlive())
			{
				Manager.instance.poolManager.returnFxRoomTrigger1(gameObject);
			}
		}
	}
}
