/*
 * A timed spin that hits everything near a point offset from the character. Activate calls
 * Triggered, starts the spin animation, trail, particles and looping audio, and schedules
 * StopSpinning after _spinDuration. While _spinning is set, Update calls OnImpact with force 15 on
 * IImpactable colliders in the sphere and sends OnHit to the rest. StopSpinning turns looping off
 * rather than stopping the clip, hides the effects and calls Finished.
 */
using UnityEngine;
public class FractalFredAbilityWhirlwind : PlayerAbility {
    [SerializeField]private Animator _animator;
    [SerializeField]private float _spinDuration = 5f;
    [SerializeField]private TrailRenderer _whirlwindTrail;
    [SerializeField]private ParticleSystem _whirlwindParticleSystem;
	[SerializeField]private LayerMask _hitLayerMask;
    [SerializeField]private float _hitCheckRadius;
    [SerializeField]private Vector3 _hitCheckPosition;
    private bool _spinning;

	[Header("Audio")]
	[SerializeField]private AudioSource _audio;
	[SerializeField]private AudioClipCollection _whirlwindAudioClips;
    [SerializeField]private AudioClipCollection _punchAudioClips;
    private float _punchTime;

	private void PlayAudio(AudioClipCollection clipCollection, bool loop){
		_audio.clip = clipCollection.RandomClip();
		_audio.volume = clipCollection.volume;
        _audio.loop = loop;
		_audio.Play();
	}

    private void Awake (){
        _whirlwindTrail.enabled = false;
        _whirlwindParticleSystem.Stop();
    }

    public override void Activate (){
        Triggered();
        _animator.SetBool("SpinToWin",true);
        _animator.SetTrigger("Spin");
        _spinning = true;
        _whirlwindTrail.enabled = true;
        _whirlwindParticleSystem.Play();
        Invoke("StopSpinning",_spinDuration);
        PlayAudio(_whirlwindAudioClips,true);        
    }

    private void Update(){
        if(_spinning){
            // Hits repeat every frame for as long as a collider stays inside the sphere.
            Collider[] cols = Physics.OverlapSphere(transform.TransformPoint(_hitCheckPosition), _hitCheckRadius, _hitLayerMask);
            if(cols.Length>0){
                foreach(Collider col in cols){
                    IImpactable i = col.GetComponent<IImpactable>();
                    if(i!=null){
                        i.OnImpact(transform.position, 15f);
                    }else{
                        col.SendMessage("OnHit", SendMessageOptions.DontRequireReceiver);
                    }
                    // Punch audio plays at most four times per second, however many colliders are
                    // hit.
                    if(_punchTime<Time.time){
                        _punchTime = Time.time+1f/4f;
                        AudioManager.instance.PlayAudio(transform.position,_punchAudioClips,null);
                    }
                }
            }
        }
    }

    private void StopSpinning (){
		_audio.loop = false;
        _whirlwindTrail.enabled = false;
        _whirlwindParticleSystem.Stop();
        _spinning = false;
        _animator.SetBool("SpinToWin",false);
        Finished();
    }
}
