/*
 * Copies the scene's ambient color into the serialized field, or writes that field back to the
 * scene.
 */
using UnityEngine;

public class LevelLighting : MonoBehaviour
{
	[SerializeField]
	private Light _directionalLight;

	[SerializeField]
	private Color _ambientColor = Color.white;

	public void GetAmbientColor()
	{
		_ambientColor = RenderSettings.ambientLight;
	}

	public void SetAmbientColor()
	{
		// Flat mode makes the scene use RenderSettings.ambientLight as a single ambient color.
		RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
		RenderSettings.ambientLight = _ambientColor;
	}
}
