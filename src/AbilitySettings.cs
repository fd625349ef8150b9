/*
 * Serializable asset holding an ability together with its icon and cooldown value.
 */
using UnityEngine;

[System.Serializable]
public class AbilitySettings : ScriptableObject 
{
	public Sprite icon;
	public PlayerAbility ability;
	public float cooldown;
}
