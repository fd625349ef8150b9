/*
 * Removes any object tagged Mini that enters the trigger. It spawns an exit effect where the mini
 * stood, destroys it, plays the teleport and exit sounds at the exit and counts a rescue.
 */
using UnityEngine;

public class LevelExit : MonoBehaviour {

	[SerializeField]
	private GameObject _exitFXPrefab;

	[SerializeField]
	private AudioClipCollection _teleportAudioClips;

	[SerializeField]
	private AudioClipCollection _miniExitingAudioClips;

	void OnTriggerEnter(Collider other){
		if (other.tag == "Mini"){

			GroupManager.instance.SpawnFX(_exitFXPrefab, other.transform.position, Quaternion.identity);
			Destroy(other.gameObject);
			AudioManager.instance.PlayAudio(transform.position, _teleportAudioClips);
			AudioManager.instance.PlayAudio(transform.position, _miniExitingAudioClips);
			PlayerScore.instance.RescuedMini();
		}
	}
}
