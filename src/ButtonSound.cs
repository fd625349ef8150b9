/*
 * Plays a random clip from one collection on pointer down and from another on pointer up, each at
 * its collection's volume; a null collection stays silent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSound : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField]
	private AudioSource _audio;
	[SerializeField]
	private AudioClipCollection _buttonDown;
	[SerializeField]
	private AudioClipCollection _buttonUp;

	public void OnPointerDown( PointerEventData eventData )
	{
		if( _buttonDown != null )
		{
			PlayAudio( _buttonDown.RandomClip(), _buttonDown.volume );
		}
	}

	public void OnPointerUp( PointerEventData eventData )
	{
		if( _buttonUp != null )
		{
			PlayAudio( _buttonUp.RandomClip(), _buttonUp.volume );
		}
	}

	private void PlayAudio( AudioClip clip, float volume )
	{
		// Stopping first lets the release sound cut off a press sound that is still playing.
		_audio.Stop();
		_audio.clip = clip;
		_audio.volume = volume;
		_audio.Play();
	}
}
