/*
 * Places band-aid objects at the aimed point and keeps at most _maxBandAids of them. StartAiming
 * plays the fetch animation and shows the hand prop after 0.25 s. StopAiming cancels that if it is
 * still pending, hides the prop, freezes movement, and spawns a band-aid under the interactives
 * group with FX and audio. After 0.5 s, Done unfreezes movement and calls Finished. Update keeps
 * turning toward the target while placing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElijahAbilityBandAid : PlayerAbilityAim {
	[Header("Elijah Ability Band-Aid")]
	[SerializeField]private Animator _animator;
	[SerializeField]private GameObject _bandAidPrefab;
	[SerializeField]private GameObject _placeFXPrefab;
	[SerializeField]private GameObject _bandAidHand;
	[SerializeField]private int _maxBandAids = 3;
	private List<GameObject> _placedBandAids = new List<GameObject>();
	private bool _placing;
	private Vector3 _targetPosition;

	[Header("Audio")]
	[SerializeField]private AudioSource _audio;
	[SerializeField]private AudioClipCollection _placeBandAidAudioClips;
	
	private void PlayAudio(AudioClipCollection clipCollection){
		_audio.clip = clipCollection.RandomClip();
		_audio.volume = clipCollection.volume;
		_audio.Play();
	}

    public override void Awake (){
		base.Awake();
		_bandAidHand.SetActive(false);
    }

    public override void StartAiming (){
        _animator.SetTrigger("GetBandAid");
        Invoke("ShowBandAid",0.25f);
	}

	private void ShowBandAid(){
		_bandAidHand.SetActive(true);
	}

	public override void Update(){
        base.Update();
		if(_placing){
			RotateTowards(_targetPosition);
		}
	}

	public override void StopAiming (){
        CancelInvoke("ShowBandAid");
        _placing = true;
		_bandAidHand.SetActive(false);
		_animator.SetTrigger("PutDownBandAid");
		_movement.FreezeMovement(true);
		_targetPosition = _cursor.transform.position;
		GameObject bandAidObject = (GameObject)Instantiate(_bandAidPrefab,_targetPosition,transform.rotation);
        bandAidObject.transform.parent = GroupManager.instance.InteractivesGroup;
        // Entries destroyed elsewhere read as null and are pruned back to front, so RemoveAt does
        // not shift unvisited indices.
        for(int i=_placedBandAids.Count-1;i>-1;i--){
            if(_placedBandAids[i]==null){
                _placedBandAids.RemoveAt(i);
            }
        }
		_placedBandAids.Add(bandAidObject);
		// The oldest goes first: with a limit of 3, the fourth placement sends CleanUp to the
		// first and drops it from the list.
		if(_placedBandAids.Count>_maxBandAids){
			_placedBandAids[0].SendMessage("CleanUp");
			_placedBandAids.RemoveAt(0);
		}
        GroupManager.instance.SpawnFX(_placeFXPrefab,bandAidObject.transform.position,Quaternion.identity);

		Invoke("Done",0.5f);
		PlayAudio(_placeBandAidAudioClips);

	}

	private void Done (){
		_movement.FreezeMovement (false);
        _placing = false;
		Finished();
	}
}
