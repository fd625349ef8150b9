/*
 * Space toggles the NavMeshObstacle, and the renderer follows it, so the obstacle is visible only
 * while active.
 */
using UnityEngine;

public class ObstacleToggle : MonoBehaviour
{
	public NavMeshObstacle obstacle;
	public Renderer myRenderer;

	private void Update()
	{
		// press space to toggle:
		if( Input.GetKeyDown( KeyCode.Space ) )
		{
			obstacle.enabled = !obstacle.enabled;
			myRenderer.enabled = obstacle.enabled;
		}
	}
}
