using UnityEngine;

/// <summary>
/// Runs in edit mode too, so labels face the scene camera while editing; needs a camera tagged
/// MainCamera.
/// </summary>
[ExecuteInEditMode]
public class FaceCamera : MonoBehaviour 
{
	
	// Update is called once per frame
	void Update ()
	{
		transform.rotation = Camera.main.transform.rotation;
	}
}
