/*
 * Destroys its GameObject once the assigned particle system has stopped and its last particle has
 * died.
 */
using UnityEngine;

public class ParticleStopper : MonoBehaviour
{
	public ParticleSystem primarySystem;

	void Update()
	{
		// can we kill ourselves?
		if( primarySystem.isStopped && primarySystem.particleCount == 0 )
		{
			Destroy( gameObject );
		}
	}
}
