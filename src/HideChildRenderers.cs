/*
 * Turns off every renderer on this object and its children once at Awake, then removes itself.
 */
using UnityEngine;

public class HideChildRenderers : MonoBehaviour 
{
	void Awake()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach( Renderer r in renderers )
		{
			r.enabled = false;
		}

		Destroy( this );
	}
}
