/*
 * A dash-punch toward the aimed point. StartAiming begins the windup animation, enables the trail
 * and loops windup audio. StopAiming faces the cursor, starts particles and whoosh audio, and sets
 * _punching. Update drives the NavMeshAgent velocity along the facing and knocks enemies within
 * reach. It calls Bonk on reaching the target, hitting a collider or meeting a NavMesh edge. Bonk
 * stops the motion, sends OnHit around the impact point and schedules Recover, which clears the
 * punch state and calls Finished.
 */
using UnityEngine;
public class FractalFredAbilityPunch : PlayerAbilityAim {
	[Header("Fractal Fred Ability Punch")]
	[SerializeField]private Animator _animator;
	[SerializeField]private NavMeshAgent _agent;
	private float _speed;
	private bool _punching;
	[SerializeField]private float _punchSpeed = 25f;
	[SerializeField]private LayerMask _enemyCheckLayerMask;
	[SerializeField]private LayerMask _hitCheckLayerMask;
	[SerializeField]private Vector3 _hitCheckPosition = new Vector3(0f,1.5f,3.0f);
	[SerializeField]private float _hitCheckRadius = 1.0f;
    [SerializeField]private float _impactForce = 3f;
	[SerializeField]private TrailRenderer _punchTrail;
	[SerializeField]private ParticleSystem _punchParticleSystem;
	[SerializeField]private GameObject _hitFXPrefab;
	private bool _collided;
	private Vector3 _targetPosition;
	[SerializeField]private Vector3 _impactPosition;
	[SerializeField]private float _impactRadius = 4f;

	[Header("Audio")]
	[SerializeField]private AudioSource _audio;
    [SerializeField]private AudioClipCollection _windUpAudioClips;
    [SerializeField]private AudioClipCollection _punchAudioClips;
    [SerializeField]private AudioClipCollection _wooshAudioClips;

	private void PlayAudio(AudioClipCollection clipCollection, bool loop){
		_audio.clip = clipCollection.RandomClip();
		_audio.volume = clipCollection.volume;
        _audio.loop = loop;
		_audio.Play();
	}

    public override void Awake (){
		base.Awake();
		// The trail and particles start off and show only during the windup and the punch.
		_punchTrail.enabled = false;
		_punchParticleSystem.Stop();
    }

    public override void StartAiming (){
		base.StartAiming();
        _animator.SetBool("PunchWindup",true);
		_punching = false;
		_punchTrail.enabled = true;
        PlayAudio(_windUpAudioClips,true);
    }

	public override void StopAiming (){
		_punchParticleSystem.Play();
        _targetPosition = _cursor.transform.position;
        transform.LookAt(_targetPosition);
		_speed = _punchSpeed;
		_punching = true;
        _animator.SetBool("PunchWindup",false);
        _animator.SetBool("Punch",true);
		_collided = false;
        PlayAudio(_wooshAudioClips,false);
	}

	public override void Update(){
        base.Update();
		if(_punching){
			if(!_collided){
				float distanceToTarget = Vector3.Distance(_targetPosition,transform.position);
				// The clamp only lowers speed within 1 unit of the target, and Bonk fires at 3
				// units. With _punchSpeed 25, a distance of 10 gives 250, clamped to 25.
				_speed = Mathf.Clamp(distanceToTarget*_punchSpeed,0f,_punchSpeed);
				if(distanceToTarget<3f){
					Bonk();
				}else{
					Collider[] cols = Physics.OverlapSphere(transform.position+transform.forward,3f,_enemyCheckLayerMask);
					if(cols.Length>0)
					{	
						foreach(Collider col in cols) {
							// The impact point is the midpoint between enemy and character, raised
							// by 0.5.
							col.GetComponent<IImpactable>().OnImpact(((col.transform.position+transform.position)/2f)+new Vector3(0f,0.5f,0f),_impactForce);
						}
					}
					bool collided = Physics.CheckSphere(transform.TransformPoint(_hitCheckPosition),_hitCheckRadius,_hitCheckLayerMask);
                    if(collided){
						Bonk();		
                    }else{
                        NavMeshHit hit;
						if(NavMesh.Raycast(transform.position,transform.position+transform.forward,out hit,1))
						{
							Bonk();
						}
					}
				}
			}
			// Velocity is still written after a Bonk, with _speed at 0, so the character holds
			// still until Recover.
			_agent.velocity = transform.forward*_speed;
		}
	}

	private void Bonk (){
		_collided = true;
		_speed = 0f;
		Collider[] cols = Physics.OverlapSphere(transform.TransformPoint(_impactPosition),_impactRadius);
        foreach (Collider col in cols)
        {
            col.SendMessage("OnHit", SendMessageOptions.DontRequireReceiver);
        }
		GroupManager.instance.SpawnFX(
		_hitFXPrefab,
		transform.TransformPoint(_impactPosition),
		Quaternion.identity);
		_punchParticleSystem.Stop();
		// Until Recover runs, _punching stays true but _collided blocks further hit checks.
		Invoke ("Recover",0.5f);
        PlayAudio(_punchAudioClips,false);
	}

	private void Recover () {
        _animator.SetBool("Punch",false);
		_punching = false;
		_punchTrail.enabled = false;
		Finished();
	}
}
