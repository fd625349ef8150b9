/*
 * Plays the unlock effect for a newly scanned sticker as soon as it is instantiated: a random pop
 * sound at the collection's volume, the Start animation and both particle systems. After 5 seconds
 * the Stop trigger halts the particles. The spawner sets StickerSprite after Awake has already
 * started the effect.
 */
using UnityEngine;

public class StickerUnlockMoment : MonoBehaviour
{
	public Sprite StickerSprite
	{
		set
		{
			_stickerSprite.sprite = value;
		}
	}

	[SerializeField]
	private SpriteRenderer _stickerSprite;

	[SerializeField]
	private AudioSource _audio;
	[SerializeField]
	private AudioClipCollection _popAudioClips;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private ParticleSystem _popParticleSystem;
	[SerializeField]
	private ParticleSystem _glowParticleSystem;

	private void Awake()
	{
		Pop();
	}

	private void Pop()
	{
		_audio.clip = _popAudioClips.RandomClip();
		_audio.volume = _popAudioClips.volume;
		_audio.Play();

		_animator.SetTrigger( "Start" );
		_popParticleSystem.Play();
		_glowParticleSystem.Play();

		Invoke( "Stop", 5f );
	}

	private void Stop()
	{
		Debug.Log( "Stop!" );
		_animator.SetTrigger( "Stop" );
		_popParticleSystem.Stop();
		_glowParticleSystem.Stop();
	}

	private void Kill()
	{
		Destroy( gameObject );
	}
}
