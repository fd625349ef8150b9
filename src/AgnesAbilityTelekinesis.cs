/*
 * Aiming ability. StartAiming plays the aim animation, the eye particles and a looping start
 * sound, and spawns a book under the holding joint. StopAiming plays the fire sound once, launches
 * that book and ends the ability.
 */
using UnityEngine;

public class AgnesAbilityTelekinesis : PlayerAbilityAim 
{
	[Header("Ability Throw Object")]
	[SerializeField] private Animator _animator;
	[SerializeField] private Transform _holdingJoint;
	[SerializeField] private GameObject _throwPrefab;
	[SerializeField] private ParticleSystem _eyeParticleSystem;

	private GameObject _throwObject;

	[Header("Audio")]

	[SerializeField] private AudioSource _audio;
	[SerializeField] private AudioClipCollection _telekinesisStartAudioClips;
	[SerializeField] private AudioClipCollection _telekinesisFireAudioClips;

	private void PlayAudio(AudioClipCollection clipCollection, bool loop)
	{
		_audio.clip = clipCollection.RandomClip();
		_audio.volume = clipCollection.volume;
		// Loop is set on every call because the same AudioSource plays both the looping start
		// sound and the one-shot fire sound.
		_audio.loop = loop;
		_audio.Play();
	}

	public override void StartAiming()
	{
		_animator.SetBool("Aim", true);
		_eyeParticleSystem.Play();
		PlayAudio(_telekinesisStartAudioClips, true);
		_throwObject = (GameObject)Instantiate(_throwPrefab, _holdingJoint.position, _holdingJoint.rotation);
		// Parenting makes the book follow the joint until Launch clears the parent.
		_throwObject.transform.parent = _holdingJoint.transform;
	}
	
	public override void StopAiming()
	{
		_eyeParticleSystem.Stop();
		_animator.SetBool("Aim", false);
		PlayAudio(_telekinesisFireAudioClips, false);

		if (_throwObject != null)
		{
			_throwObject.GetComponent<AgnesThrowableBook>().Launch();
		}

		Finished();
	}
}
