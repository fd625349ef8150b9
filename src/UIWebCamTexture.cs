/*
 * Starts the device's default camera and shows its live image on a RawImage, setting both the
 * image texture and its material's main texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWebCamTexture : MonoBehaviour
{
	[SerializeField]
	private RawImage _targetImage;

	// Use this for initialization
	private void Start ()
	{
		WebCamTexture newTexture = new WebCamTexture();
		_targetImage.texture = newTexture;
		// Add texture to mat
		_targetImage.material.mainTexture = newTexture;
		
		//Start the Camera
		newTexture.Play();
	}
}
