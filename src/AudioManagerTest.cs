/*
 * Plays a random clip collection through AudioManager every _playInterval seconds at this object's
 * position, following this transform when _followMe is set.
 */
using UnityEngine;

public class AudioManagerTest : MonoBehaviour
{
	[SerializeField]
	private AudioClipCollection[] _clipCollections;

	[SerializeField]
	private float _playInterval;		// seconds
	[SerializeField]
	private float _playTime;		// runtimecalculated

	[SerializeField]
	private bool _followMe;

	private void Update()
	{
		// _playTime starts at zero, so the first sound plays on the first frame.
		if( _playTime < Time.time )
		{
			_playTime = Time.time + _playInterval;

			AudioManager.instance.PlayAudio( transform.position, _clipCollections[Random.Range( 0, _clipCollections.Length )], _followMe ? transform : null );
		}
	}
}
