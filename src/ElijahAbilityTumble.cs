/*
 * Charges the character toward the aimed point and ends with a fall. StartAiming resets the tumble
 * triggers and starts periodic jogging audio. StopAiming records the cursor and sets _running.
 * While running, Update steers, eases speed and writes it to the NavMeshAgent velocity, knocks
 * enemies ahead with OnImpact, and calls Bonk on a blocking collider or NavMesh edge. Trip fires
 * within 3 units of the target. Bonk and Trip both schedule GetUp after 1 s, which clears _running
 * and calls Finished.
 */
using UnityEngine;
public class ElijahAbilityTumble : PlayerAbilityAim {
    [SerializeField]private float _runSpeed = 25f;
	[SerializeField]private float _runSmooth = 5f;
	[Header("Elijah Ability Tumble")]
	[SerializeField]private Animator _animator;
	[SerializeField]private NavMeshAgent _agent;
	private float _speed;
	private bool _running, _tripped;
	[SerializeField]private LayerMask _enemyCheckLayerMask;
	[SerializeField]private LayerMask _hitCheckLayerMask;
	[SerializeField]private Vector3 _hitCheckPosition = new Vector3(0f,1.5f,3.0f);
	[SerializeField]private float _hitCheckRadius = 1.0f;
	[SerializeField]private GameObject _hitFXPrefab;
	[SerializeField]private GameObject _tripFXPrefab;
    [SerializeField]private float _tripFXDelay = 0.3f;
	private bool _collided;
	private Vector3 _targetPosition;
    [SerializeField]private float _impactForce = 3f;
	[SerializeField]private Vector3 _impactPosition;
	[SerializeField]private float _impactRadius = 4f;

	[Header("Audio")]
	[SerializeField]private AudioSource _audio;
	private bool _jogging;
	[SerializeField]private AudioClipCollection _joggingAudioClips;
	[SerializeField]private float _jogAudioInterval = 0.33f;
	private float _jogAudioTime;
	[SerializeField]private AudioClipCollection _tripAudioClips;
	[SerializeField]private AudioClipCollection _impactAudioClips;
	
	private void PlayAudio(AudioClipCollection clipCollection){
		_audio.clip = clipCollection.RandomClip();
		_audio.volume = clipCollection.volume;
		_audio.Play();
	}

    public override void StartAiming (){
		base.StartAiming();
        _animator.SetTrigger("TumbleJog");
        // Clears triggers left set by an earlier tumble before the new one starts.
        _animator.ResetTrigger("TumbleFall");
        _animator.ResetTrigger("TumbleRun");
        _animator.ResetTrigger("TumbleGetUp");
        _animator.ResetTrigger("TumbleCollision");
		_jogging = true;
	}

	public override void StopAiming (){
		_targetPosition = _cursor.transform.position;
		_animator.SetTrigger("TumbleRun");
		_running = true;
		_jogging = false;
		_tripped = _collided = false;
	}

	public override void Update(){
        base.Update();
		if(_jogging){
			// Jog audio repeats every _jogAudioInterval seconds, about three times a second at
			// 0.33.
			if(_jogAudioTime<Time.time){
				_jogAudioTime = Time.time+_jogAudioInterval;
				PlayAudio(_joggingAudioClips);
			}
		}
		if(_running){
			if(_collided){
				// After a Bonk the target is a point 3 units ahead of the impact, so LookAt holds
				// that facing while the negative speed pushes the character backward.
				transform.LookAt(_targetPosition);
			}else if(!_tripped){
                RotateTowards(_targetPosition);
			}
			// Speed eases toward _runSpeed while running and toward 0 once tripped.
			_speed = Mathf.Lerp(_speed,_tripped?0f:_runSpeed,_runSmooth*Time.deltaTime);
			_agent.velocity = transform.forward*_speed;
			if(!_collided && !_tripped){
				Collider[] cols = Physics.OverlapSphere(transform.position+transform.forward,3f,_enemyCheckLayerMask);
				if(cols.Length>0)
				{	
					foreach(Collider col in cols) {
						col.GetComponent<IImpactable>().OnImpact(((col.transform.position+transform.position)/2f)+new Vector3(0f,0.5f,0f),_impactForce);
					}
				}
				bool collided = Physics.CheckSphere(transform.TransformPoint(_hitCheckPosition),_hitCheckRadius,_hitCheckLayerMask);
                if(collided){
					Bonk();		
                }else{
                    NavMeshHit hit;
					// A NavMesh edge within one unit ahead counts the same as a solid hit.
					if(NavMesh.Raycast(transform.position,transform.position+transform.forward,out hit,1))
					{
						Bonk();
					}
				}
			}
			// Bonk also sets _tripped, so Trip runs at most once per charge and never after a
			// Bonk.
			if(!_tripped && Vector3.Distance(transform.position,_targetPosition)<3f){
				Trip();			
			}
		}
	}

	private void Bonk (){
		_targetPosition = transform.position+(transform.forward*3f);
		_animator.SetTrigger("TumbleCollision");
		_collided = true;
		_tripped = true;
		// This makes a rebound: speed 20 becomes -10, then eases back toward 0.
		_speed = -_speed/2f;
		Invoke ("GetUp",1f);
		Collider[] cols = Physics.OverlapSphere(transform.TransformPoint(_impactPosition),_impactRadius);
		Debug.Log("Cols: "+cols.Length);
        foreach (Collider col in cols)
        {
            col.SendMessage("OnHit", SendMessageOptions.DontRequireReceiver);
        }
		GroupManager.instance.SpawnFX(_hitFXPrefab,transform.TransformPoint(0f,1.5f,1f),Quaternion.identity);
		AudioManager.instance.PlayAudio(transform.TransformPoint(0f,1.5f,1f),_impactAudioClips,null);
	}

	private void Trip (){
		_animator.SetTrigger("TumbleFall");
		_tripped = true;
		Invoke ("GetUp",1f);
		Invoke ("TripFX",_tripFXDelay);
		PlayAudio(_tripAudioClips);
	}

	private void TripFX (){
		GroupManager.instance.SpawnFX(
        _tripFXPrefab,
        transform.TransformPoint(0f,0f,1f),
        Quaternion.identity);
	}

	private void GetUp (){
		_running = false;
		_animator.SetTrigger("TumbleGetUp");
		Finished();
	}
	
	void OnDrawGizmos() {
		Gizmos.DrawWireSphere(transform.TransformPoint(_impactPosition), _impactRadius);
	}
}
