/*
 * Timed ability. Activate starts a coroutine that freezes movement for 1.5 seconds while make-up
 * particles play. It then unfreezes movement, spawns the optional dance object and sets the walk
 * animation for the length of the dance clip, after which it calls Finished. For that same length,
 * each enemy's NavMeshAvoidance ignore time is set, and FixedUpdate keeps the dance object on the
 * character. Finished stops both particle systems, clears the animation flag and destroys the
 * dance object.
 */
using UnityEngine;
using System.Collections;

public class AgnesAbilityPinUp : PlayerAbility 
{
	[Header("Ability PinUp")]
	[SerializeField] private AudioClip _danceAudioClip;
	[SerializeField] private Animator _animator;
	[SerializeField] private GameObject _dancePrefab;
	[SerializeField] private ParticleSystem _auraParticleSystem;
	[SerializeField] private ParticleSystem _makeUpParticleSystem;
	[SerializeField] private NavTargetSettings _navTargetSettings;

	private GameObject _danceObject;
	private NavTarget _navTarget;
	/// <summary>
	/// Placeholder only; the coroutine replaces it with the dance clip's length before anything
	/// reads it.
	/// </summary>
	private float _danceDuration = 1f;
	private bool _walking = false;

	[Header("Audio")]
	[SerializeField] private AudioSource _audio;
	[SerializeField] private AudioClipCollection _makeUpAudioClips;

	private void PlayAudio(AudioClipCollection clipCollection)
	{
		_audio.clip = clipCollection.RandomClip();
		_audio.volume = clipCollection.volume;
		_audio.Play();
	}

	void Awake () 
	{
		_auraParticleSystem.Stop();
		_makeUpParticleSystem.Stop();
	}

	public override void Activate()
	{
		StartCoroutine(StartWalk());
		base.Activate();
		PlayAudio(_makeUpAudioClips);
	}

	IEnumerator StartWalk()
	{
		_makeUpParticleSystem.Play();
		gameObject.GetComponent<NavMeshMovement>().FreezeMovement(true);
		_animator.SetTrigger("StartWalk");

		yield return new WaitForSeconds(1.5f);
		_auraParticleSystem.Play();

		if (_dancePrefab != null)
		{
			_danceObject = (GameObject)Instantiate(_dancePrefab, transform.position, transform.rotation);
		}

		gameObject.GetComponent<NavMeshMovement>().FreezeMovement(false);
		// Example: a 4-second clip gives 4 seconds of walking and 4 seconds of ignored avoidance
		// for every enemy.
		_danceDuration = _danceAudioClip.length;
		_animator.SetBool("WalkSexy", true);

		Transform[] enemies = GroupManager.instance.GetGroup(GroupType.Enemy);

		foreach (Transform enemy in enemies)
		{
			NavMeshAvoidance av = enemy.gameObject.GetComponent<NavMeshAvoidance>();

			if (av != null)
			{
				av.IgnoreAvoidTime = _danceDuration;
			}
		}

		yield return new WaitForSeconds(_danceDuration);

		Finished();
	}

	/// <summary>
	/// Copies only position, not rotation, at the physics rate.
	/// </summary>
	void FixedUpdate()
	{
		if (_danceObject != null)
		{
			_danceObject.transform.position = gameObject.transform.position;
		}
	}

	public override void Finished()
	{
		_auraParticleSystem.Stop();
		_makeUpParticleSystem.Stop();
		_animator.SetBool("WalkSexy", false);
		Destroy(_danceObject);
		_danceObject = null;
		base.Finished();
	}
}
