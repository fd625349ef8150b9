/*
 * Swings the character along a vine arc to the aimed point. StartAiming triggers the aim
 * animation, resets the vine line to the hand and plays rope audio. StopAiming freezes navigation
 * and starts an iTween path through a raised midpoint to the cursor. ReleaseVine switches the
 * drawn vine from extending to retracting 0.4 s later. iTween's oncomplete calls Land, which hits
 * everything in _impactRadius and schedules StopAbility.
 */
using UnityEngine;
public class BobAbilitySwing : PlayerAbilityAim {
	[Header("Vine Swing")]
	[SerializeField]private Transform _baseMania;
    [SerializeField]private Animator _animator;
	private Vector3 _targetPosition, vinePosition;
	[SerializeField]private iTween.EaseType _throwEaseType;
	private bool swinging;
	[SerializeField]private float _throwSpeed = 150f;
	[SerializeField]private GameObject _landFXPrefab;
	[SerializeField]private Vector3 _vineOffset = new Vector3(0f,30f,15f);
	[SerializeField]private LineRenderer _vineLine;
	[SerializeField]private Transform _vineHand;
	[SerializeField]private float _impactRadius = 5f;
	[SerializeField]private float _vineSmooth = 15f;
	[Range(0,1)] float vineProgress;
	
	[Header("Audio")]
	[SerializeField]private AudioClipCollection _ropePullAudioClips;
	
    public override void StartAiming (){
        _animator.SetTrigger("Aim");
		swinging = true;
		_vineLine.SetPosition(0,_vineHand.position);
		_vineLine.SetPosition(1,_vineHand.position);
		_vineLine.enabled = true;
		AudioManager.instance.PlayAudio(transform.position,_ropePullAudioClips,null);
	}

	public	override void Update(){
        base.Update();
        // vinePosition is refreshed only while aiming, so the vine anchor stays fixed in world
        // space once the swing starts.
        if(IsAiming)
            vinePosition = transform.TransformPoint( _vineOffset );
        
        if( _vineLine.enabled ){
    		if(swinging){
    			_vineLine.SetPosition(0,_vineHand.position);
    			_vineLine.SetPosition(1,_vineHand.position+(vinePosition-_vineHand.position)*vineProgress);
    			vineProgress = Mathf.Lerp(vineProgress,1f,_vineSmooth*Time.deltaTime);
    		}else{
    			// While retracting, the start point slides from the hand toward the anchor as
    			// vineProgress falls, and the line is hidden below 0.1.
    			_vineLine.SetPosition(0,_vineHand.position+(vinePosition-_vineHand.position)*(1-vineProgress));
    			_vineLine.SetPosition(1,vinePosition);
    			vineProgress = Mathf.Lerp(vineProgress,0f,_vineSmooth*Time.deltaTime);
    			if(vineProgress<0.1f)_vineLine.enabled=false;
            }			
		}
	}

	public override void StopAiming (){
		_targetPosition = _cursor.transform.position;
        _movement.FreezeNavigation(true);
        Vector3 arcTarget = (transform.position + (_targetPosition - transform.position) / 2f);
        // The arc peaks at 6 plus a fifth of the distance, so a 20-unit jump peaks at height 10.
        arcTarget.y = 6 + (Vector3.Distance(transform.position,_targetPosition) /  5);
        Vector3 [] arcPath = new [] {
            arcTarget, _targetPosition };
		iTween.MoveTo(gameObject,
        iTween.Hash(
            "path", arcPath,
            "speed", _throwSpeed, 
            "easeType", _throwEaseType,
            "oncomplete",    "Land"
        ));
        Invoke("ReleaseVine",0.4f);
        _animator.SetTrigger("Swing");
	}
	
	void ReleaseVine(){
		swinging = false;
	}

	void Land(){
		_animator.SetTrigger("Land");
		Invoke("StopAbility",0.25f);
        GroupManager.instance.SpawnFX(_landFXPrefab,transform.position,transform.rotation);
		Collider[] cols = Physics.OverlapSphere(transform.position, _impactRadius);
		foreach (Collider col in cols)
        {
            // Enemies get an impact of force 10 from the landing point; other colliders are sent
            // OnHit, which is ignored when they have no receiver.
            if(col.tag=="Enemy"){
                col.gameObject.GetComponent<MegaStatusEffects>().OnImpact(transform.position,10f);
            }else{
    			col.SendMessage("OnHit", SendMessageOptions.DontRequireReceiver);
            }
        }
        
	}

	private void StopAbility(){
        _movement.FreezeNavigation(false);
		Finished();
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, _impactRadius);
	}
}
