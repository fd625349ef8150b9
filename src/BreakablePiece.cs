using UnityEngine;

public class BreakablePiece : MonoBehaviour {

	[SerializeField][Header("Required Component")]
	private Rigidbody _rigidbody;
	
	[SerializeField][Header("Variables")]
	private float _scaleDelay;

	[SerializeField]
	private Vector3 _scaleTo;
	
	[SerializeField]
	private float _scaleTime;

	[SerializeField]
	private iTween.EaseType _scaleEaseType;

	// Use this for initialization
	void Start () {
		// Shrinks toward _scaleTo after _scaleDelay, then iTween calls OnComplete by name, which
		// destroys the piece; renaming OnComplete breaks the cleanup.
		iTween.ScaleTo(this.gameObject, 
		              iTween.Hash("delay", _scaleDelay, 
		            "scale", _scaleTo, 
		            "oncomplete", "OnComplete", 
		            "time", _scaleTime, 
		            "easetype", _scaleEaseType));
	}
	
	// Forces are added per physics step, so the fall does not depend on the frame rate
	void FixedUpdate () {
		if (!_rigidbody.IsSleeping()){
			// Adds ten times gravity on top of the normal gravity while awake, so debris falls
			// fast; sleeping bodies get no force and stay asleep.
			_rigidbody.AddForce(Physics.gravity * 10f);
		} 
	}

	void OnComplete(){
		Destroy(this.gameObject);
	}
}
