/*
 * Runs a timed spinning attack. Activate starts looping audio, the whirlwind particles and the
 * tornado animation, freezes NavMeshMovement and starts the Tornade coroutine. Each frame the
 * coroutine drifts the character toward a random reachable NavMesh point, spins it, and calls
 * OnImpact on each MegaStatusEffects within _range. When _duration runs out, StopAbility undoes
 * those steps. Update animates the extending beard separately, driven only by the _bearding flag.
 */
using UnityEngine;
using System.Collections;
public class BobAbilityBeardnado : PlayerAbility {
    [SerializeField]private Animator _animator;
    [SerializeField]private float _rotationSpeed = 30f;
    [SerializeField]private float _duration = 5f;
    [SerializeField]private float _range = 10f;
    [SerializeField]private float _throwForce = 10f;
    [SerializeField]private float _spread = 4f;
    [SerializeField]private ParticleSystem _whirlwindParticleSystem;
    [SerializeField]private LayerMask _hitCheckLayerMask;
    private float _timeLeft;

    [Header("Extendo-Beard")]
    [SerializeField]private GameObject _beardObject;
    [SerializeField]private Transform _beardTip;
    [SerializeField]private Transform _beardRoot;
    [SerializeField]private TrailRenderer _beardTrail;
    [SerializeField]private float _beardLength = 4f;
    [SerializeField]private float _beardSmooth = 8f;
    private bool _bearding;

    [Header("Audio")]
	[SerializeField]private AudioSource _audio;
	[SerializeField]private AudioClipCollection _audioClips;

	public override void Activate (){
		PlayAudio(_audioClips,true);
		_bearding = true;
		ActivateWhirlWind (true);
		_animator.SetBool("Tornado",true);
		gameObject.GetComponent<NavMeshMovement>().FreezeMovement(true);
		StartCoroutine( Tornade() );
		base.Activate ();
	}

    private void Update(){
        if(_bearding){
            if(!_beardObject.activeSelf){
                _beardObject.SetActive(true);
                _beardTrail.enabled = true;
            }
        }else{
            // The beard is hidden only once the tip is within 0.1 of its root, so the retraction
            // stays visible.
            if(_beardTip.localPosition.magnitude<0.1f){
                _beardObject.SetActive(false);
                _beardTrail.enabled = false;
            }
        }
        // This is a frame-rate-scaled lerp: with _beardSmooth 8 at 60 fps the tip closes about 13%
        // of the remaining gap each frame, toward _beardLength on z while bearding and toward zero
        // otherwise.
        _beardTip.localPosition = Vector3.Lerp(_beardTip.localPosition,new Vector3(0f,0f,_bearding?_beardLength:0f),_beardSmooth*Time.deltaTime);
        _beardRoot.rotation = this.transform.rotation;
    }

	private void ActivateWhirlWind(bool enabled){
		if(_whirlwindParticleSystem){
			if(enabled){
				_whirlwindParticleSystem.Play ();
			}else{
				_whirlwindParticleSystem.Stop ();
			}
		}
	}

	private void StopAbility(){
        _bearding = false;
		_animator.SetBool("Tornado",false);
		ActivateWhirlWind(false);
		_audio.Stop();
		gameObject.GetComponent<NavMeshMovement>().FreezeMovement(false);
		Finished ();
	}

    IEnumerator Tornade () {
		Vector3 targetPos = gameObject.transform.position;
        // The capsule stays a trigger for the whole spin and is restored just before StopAbility.
        gameObject.GetComponent<CapsuleCollider>().isTrigger = true;
        _timeLeft = _duration;
        while (_timeLeft > 0) {
			// targetPos starts at the current position, so the first pass picks a target at once;
			// after that a new one is picked within 2 units of the old.
			if(Vector3.Distance(targetPos,gameObject.transform.position)<2.0f){
				targetPos=FindNewPosition();
            }
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, targetPos, Time.deltaTime*10.0f);
            gameObject.transform.Rotate(Vector3.up, Time.deltaTime * _rotationSpeed);

            Collider[] cols = Physics.OverlapSphere(gameObject.transform.position, _range, _hitCheckLayerMask);
            foreach (Collider col in cols){
                MegaStatusEffects mse = col.gameObject.GetComponent<MegaStatusEffects>();
                if(mse!=null){
                    mse.OnImpact(col.gameObject.GetComponent<Collider>().bounds.ClosestPoint(transform.position), _throwForce);
                }
            }
            _timeLeft -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        gameObject.GetComponent<CapsuleCollider>().isTrigger = false;
		StopAbility ();
    }

	private Vector3 FindNewPosition(){
		NavMeshHit navMeshHit;
		Vector3
			from = gameObject.transform.position,
			to = from;
		bool
			found = false;
		int
			tries = 20;
		do{
			// The y scale of 0 flattens the random direction, giving an offset of up to _spread on
			// x and z.
			to = gameObject.transform.position+Vector3.Scale(Random.onUnitSphere,new Vector3(_spread,0f,_spread));
			if(NavMesh.SamplePosition(to,out navMeshHit,_spread*2.0f,NavMesh.AllAreas)){
				to = navMeshHit.position;
				from = gameObject.transform.position;
				found = IsReachable(to,from);
			}
			if(found)break;
		}while(--tries>0);
		return to;
	}

	private bool IsReachable(Vector3 to, Vector3 from){
		// Both points are set to height 0.5, so any collider crossing that straight line marks the
		// point unreachable.
		from.y = 0.5f;
		to.y = 0.5f;
		return !Physics.Raycast(from,(to-from).normalized,Vector3.Distance(from,to));
	}

	private void PlayAudio(AudioClipCollection clipCollection, bool loop){
		_audio.clip = clipCollection.RandomClip();
		_audio.volume = clipCollection.volume;
		_audio.loop = loop;
		_audio.Play();
	}
}
