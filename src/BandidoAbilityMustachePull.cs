/*
 * Whip ability. Releasing aim fixes a target at the cursor and scales the whip length to that
 * distance. Update then extends the tip along a sine curve while progress moves toward 2. Enemies
 * and minis in the tip's overlap sphere receive OnWhip and the whip keeps going. Any other
 * collider sets the collided flag, which sends progress back toward 0 if it is still below 1.
 * Retraction begins on that collision or once progress passes 0.99, and the ability ends near 0 or
 * near 2. Aiming again mid-whip ends the current whip first.
 */
using UnityEngine;

public class BandidoAbilityMustachePull : PlayerAbilityAim 
{
	[Header("Mustache Pull")]
	[SerializeField] private Animator _animator;
	[SerializeField] private Transform _whipTip;
	[SerializeField] private Transform _whipRoot;
	private bool _whipping;
	[Range(0,2)] private float _whipProgress;
	private bool _collided = false;
	[SerializeField] private LayerMask _whipCheckLayerMask;
	private Collider[] _collisions;
	private bool _retract;

	private Vector3 _targetPosition;

	
	[SerializeField] private float _whipSmooth = 8f;
	private float _whipLength = 10f;
	private float _parentScale = 2.5f;

	[SerializeField] private float _whipCheckRadius = 1f;


	[Header("Audio")]
	[SerializeField] private AudioSource _audio;
	[SerializeField] private AudioClipCollection _whipExtendAudioClips;
	[SerializeField] private AudioClipCollection _whipLashAudioClips;

	private void PlayAudio(AudioClipCollection clipCollection)
	{
		_audio.clip = clipCollection.RandomClip();
		_audio.volume = clipCollection.volume;
		_audio.Play();
	}
	
	
	public override void StartAiming()
	{
		if (_whipping)
		{
			StopWhip();
		}

		_animator.SetBool("WhipAim", true);
	}

	public override void StopAiming()
	{
		_collided = false;

		_targetPosition = _cursor.transform.position;

		// Divided by the parent scale because the tip moves in local space: a 10-unit distance
		// gives a local length of 4.
		_whipLength = Vector3.Distance(transform.position, _targetPosition) / _parentScale;

		_whipping = true;

		_animator.SetBool("Whip", true);
		_retract = false;
		_whipProgress = 0f;

		PlayAudio(_whipExtendAudioClips);
	}

	public override void Update()
	{
		base.Update();

		_whipRoot.rotation = transform.rotation;

		// Sin(p·π/2) is 0 at progress 0, full length at 1 and back to 0 at 2, so one sweep from 0
		// to 2 extends and then retracts the tip.
		_whipTip.localPosition = new Vector3(0, 0, Mathf.Sin(_whipProgress * (Mathf.PI / 2)) * _whipLength);

		if( _whipping)
		{
			RotateTowards(_targetPosition);

			if(!_collided && _whipProgress > 0.2f)
			{

				_collisions = Physics.OverlapSphere(_whipTip.position, _whipCheckRadius, _whipCheckLayerMask);

				if(_collisions.Length > 0)
				{
					foreach(Collider col in _collisions)
					{
						col.SendMessage("OnWhip", _whipTip.position, SendMessageOptions.DontRequireReceiver);
						// Enemies and minis are pulled without stopping the whip; any other
						// collider stops it.
						_collided |= (col.tag != "Mini" && col.tag != "Enemy");
					}
				}
			}
			else if(_collided && !_retract)
			{
				_retract = true;
				_animator.SetBool("Whip", false);
				PlayAudio(_whipLashAudioClips);
			}

			_whipProgress = Mathf.MoveTowards(_whipProgress, (_collided && _whipProgress < 1)? 0 : 2, _whipSmooth * Time.deltaTime);

			if( !_retract && _whipProgress > 0.99f )
			{
				_retract = true;
				_animator.SetBool("Whip", false);
				PlayAudio(_whipLashAudioClips);
			}
			else if (_retract)
			{
				if (_whipProgress > 1.999f || _whipProgress <= 0.01f)
				{
					StopWhip();
				}
			}
		}
	}
		
	private void LateUpdate()
	{
		// Repeats the Update assignment after the frame's animation has been applied.
		_whipRoot.rotation = transform.rotation;
	}

	private void StopWhip()
	{
		_whipping = false;
		_animator.SetBool("WhipAim", false);

		base.Finished();
	}
}
