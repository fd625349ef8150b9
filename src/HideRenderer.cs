/*
 * Hides one renderer at Awake, either the assigned one or else the one on this object, then
 * removes itself; with neither, it only removes itself.
 */
using UnityEngine;

public class HideRenderer : MonoBehaviour	// made it do a whole lot less stuff, but retained name
{
	[SerializeField]
	private Renderer _renderer;

	void Awake()
	{
		// get at this gameObject
		if( _renderer == null )
		{
			_renderer = GetComponent<Renderer>();
		}

		// if was found
		if( _renderer != null )
		{
			_renderer.enabled = false;
		}

		// destroy this component on Awake, as it's just an initializer
		Destroy( this );
	}
}
