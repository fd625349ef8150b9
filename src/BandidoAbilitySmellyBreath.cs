/*
 * Throws a stink cloud at the aimed point. StartAiming sets the aim animation and shows the cheek
 * objects. StopAiming records the cursor position, spawns a cloud at _cloudOffset that flies
 * toward that point, plays breath particles and exhale audio, and schedules StopWhip a quarter
 * second later. While _belching is true, Update turns the character toward the recorded target,
 * until StopWhip clears the flag and calls Finished.
 */
using UnityEngine;
public class BandidoAbilitySmellyBreath : PlayerAbilityAim {

    [Header("Smelly Breath")]
	[SerializeField]private Animator _animator;
	private bool _belching;
	[SerializeField]private GameObject[] _cheeks;
	[SerializeField]private ParticleSystem _breathParticleSystem;
	[SerializeField]private GameObject _stinkCloudPrefab;
	[SerializeField]private Vector3 _cloudOffset;
	private Vector3 _targetPosition;

	[Header("Audio")]
	[SerializeField]private AudioSource _audio;
	[SerializeField]private AudioClipCollection _inhaleAudioClips;
	[SerializeField]private AudioClipCollection _exhaleAudioClips;

	private void PlayAudio(AudioClipCollection clipCollection){
		_audio.clip = clipCollection.RandomClip();
		_audio.volume = clipCollection.volume;
		_audio.Play();
	}

	public override void StartAiming (){
		_animator.SetBool("WhipAim",true);
		foreach(GameObject cheek in _cheeks)cheek.SetActive(true);
	}

	public override void StopAiming (){
		_targetPosition = _cursor.transform.position;
		_belching = true;
		_animator.SetBool("Whip",true);
		_animator.SetBool("WhipAim",false);
		foreach(GameObject cheek in _cheeks)cheek.SetActive(false);

		GameObject cloud = (GameObject)Instantiate(_stinkCloudPrefab,this.transform.TransformPoint(_cloudOffset),Quaternion.identity);
		StinkCloud sc = cloud.GetComponent<StinkCloud>();
		// The cloud's target is lifted by 2 on y, so a cursor at (5,0,3) gives (5,2,3).
		sc.TargetPosition = _targetPosition+new Vector3(0f,2f,0f);
		_breathParticleSystem.Play();
		PlayAudio(_exhaleAudioClips);
		Invoke ("StopWhip",0.25f);
	}

	public	override void Update(){
        base.Update();
		if(_belching){
            RotateTowards(_targetPosition);
        }
	}

	private void StopWhip (){
		_belching = false;
		_animator.SetBool("Whip",false);
		Finished ();
	}
}
