/*
 * Loads scene index 0 as soon as this component wakes.
 */
using UnityEngine;

public class GameRestart: MonoBehaviour 
{
	void Awake () 
	{
        Application.LoadLevel(0);
	}
}
