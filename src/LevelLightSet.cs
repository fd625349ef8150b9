/*
 * Serializable bundle of ambient color, light color and light intensity for one lighting setup.
 */
using UnityEngine;

[System.Serializable]
public class LevelLightSet
{
	public Color _ambientColor = Color.white;
	public Color _lightColor = Color.white;
	public float _lightIntensity = 0.7f;
}
