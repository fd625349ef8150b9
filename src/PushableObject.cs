/*
 * A box that a player pushes from one of several configured push points. OnClick picks the nearest
 * enabled, unobstructed anchor, passes it to the player's PlayerPush and sets the push direction
 * from that anchor through the box. StartPushing and StopPushing set and clear the pusher. While a
 * pusher is set, Update eases the speed toward its maximum, and the box moves only when the
 * current point's nav mesh and physics checks pass. Optionally, a door overlapping the box
 * destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PushableObject : MonoBehaviour, IClickableObject {

	/// <summary>
	/// All positions are local to the box and converted with TransformPoint. The blocked flags are
	/// recomputed each frame for the current point and coloured in gizmos.
	/// </summary>
	[System.Serializable]
	public class PushPoint {
		public bool enabled;
		public bool showGizmo;

		public bool anchorBlocked;
		public Vector3 anchorPosition;
		public Vector3 anchorCheckPosition;

		public bool pushBlocked;
		public Vector3 pushCheckLineStart;
		public Vector3 pushCheckLineEnd;

		public bool navBlocked;
		public Vector3 navCheckLineStart;
		public Vector3 navCheckLineEnd;
	}

	/// <summary>
	/// Set while the box is being pushed. Occupied reads this field.
	/// </summary>
	private PlayerPush _playerPush;

    [SerializeField]
    private PushPoint[] _pushPoints;
    [SerializeField]
	private float _positionCheckRadius = 1f;

    [SerializeField]
    private NavMeshObstacle _obstacle;
    [SerializeField]
	private LayerMask _positionCheckLayerMask;

    [SerializeField]
    private float _pushCheckRadius = 0.1f;
    [SerializeField]
	private LayerMask _pushCheckLayerMask;

	private Vector3 _pushDirection;
	private PushPoint _currentPushPoint;

	public bool Occupied {
		get {
			return this._playerPush != null;
		}
	}
    [SerializeField]
	private Collider _collider;
    [SerializeField]
	private float _moveSpeedMax = 5f;
    [SerializeField]
	private float _moveSmooth;
	private float _moveSpeed;
	private Vector3 _movement;

    [Header("Level interaction")]
    [SerializeField]
    private bool _DoorsDestroyBox;
    
    /// <summary>
    /// Filled once in Start from the collider on each Door's object.
    /// </summary>
    private List<Collider> _doorColliders = new List<Collider>();
    
    [SerializeField]
    private GameObject _BoxDestroyedFx;
    
    [Header("Audio")]
    [SerializeField]
    private AudioSource _audioSource;
    [SerializeField]
    private AudioClipCollection _audioClips;
    [SerializeField]
    private bool _loopAudio;

    [SerializeField]
    private ParticleSystem _pushParticleSystem;

    [SerializeField][Header("If true, make sure to put colliders EVERYWHERE")]
    private bool _ignoreNavBlocked;

    void Start () {
        if (_DoorsDestroyBox){
            foreach (Door door in FindObjectsOfType<Door>()){
                _doorColliders.Add(door.gameObject.GetComponent<Collider>());
            }
        }
	}
	
	void Update () {
        if (_DoorsDestroyBox){
            CheckCrush();
        }

		//slow down is no player is pushing
		_moveSpeed = (this._playerPush != null ? Mathf.Lerp(this._moveSpeed, this._moveSpeedMax, this._moveSmooth * Time.deltaTime) : 0f);

        if (_pushParticleSystem != null) {
            if (_moveSpeed > 0f && _pushParticleSystem.isStopped)
                _pushParticleSystem.Play();
            else if (_moveSpeed < 0.1f && _pushParticleSystem.isPlaying)
                _pushParticleSystem.Stop();
        }

		this._movement = this._pushDirection * _moveSpeed;

        // The box moves only while a point is selected, that point is enabled and both checks are
        // clear.
        if (NavigationReachable(transform.position + _movement * Time.deltaTime))
            transform.position += _movement * Time.deltaTime;
    }
    
    void CheckCrush(){
        // The radius is 0.73 of the collider's x half-extent, the same sphere that OnDrawGizmos
        // draws.
        Collider[] colliders = Physics.OverlapSphere(transform.position, _collider.bounds.extents.x * 0.73f);
        foreach(Collider c in colliders){
            if (_doorColliders.Contains(c)){
                Instantiate(_BoxDestroyedFx, transform.position, Quaternion.identity);
                // The flag is cleared so later frames spawn no more effects during the 0.1 s
                // before destruction.
                Destroy(this.gameObject,.1f);
                _DoorsDestroyBox = false;
                return;
            }
        }
    }

	bool NavigationReachable (Vector3 targetPosition){

        if (_currentPushPoint != null) {
            NavMeshHit hit;
            // NavMesh.Raycast returns true when the line meets a nav mesh edge, which counts as
            // blocked. It uses area mask 1. With _ignoreNavBlocked set, only physics colliders can
            // stop the box.
            _currentPushPoint.navBlocked = !_ignoreNavBlocked && NavMesh.Raycast(
                transform.TransformPoint(_currentPushPoint.navCheckLineStart),
                transform.TransformPoint(_currentPushPoint.navCheckLineEnd),
                out hit,
                1
            );
            // A capsule along the local check line catches obstacles on _pushCheckLayerMask.
            _currentPushPoint.pushBlocked = Physics.CheckCapsule(
                transform.TransformPoint(_currentPushPoint.pushCheckLineStart),
                transform.TransformPoint(_currentPushPoint.pushCheckLineEnd),
                _pushCheckRadius,
                _pushCheckLayerMask
            );
            return _currentPushPoint.enabled && !_currentPushPoint.pushBlocked && !_currentPushPoint.navBlocked;
        }

        return false;
	}

	public void OnClick(GameObject player){
		PushPoint pushPoint = NearestPushPosition(player.transform.position);
		if (pushPoint != null) {
			var playerPush = player.GetComponent<PlayerPush>();
			playerPush.Activate(this, pushPoint.anchorPosition);

			// The direction points from the anchor through the box origin. Example: an anchor at
			// local (0,0,-2) gives the box's forward direction, so the box moves away from the
			// player.
			this._pushDirection = -transform.TransformDirection(pushPoint.anchorPosition).normalized;
			this._currentPushPoint = pushPoint;
		}
	}

	bool IsPositionBlocked(Vector3 position){
		return Physics.CheckSphere(transform.TransformPoint(position), this._positionCheckRadius, _positionCheckLayerMask);
	}

	PushPoint NearestPushPosition(Vector3 pos){
		float minDistance = float.PositiveInfinity;
		PushPoint result = null;

		for(int i = 0; i < _pushPoints.Length; i++){
			PushPoint pushCoord = _pushPoints[i];
			// Squared distance is enough to compare distances.
			float distance = (transform.TransformPoint(pushCoord.anchorPosition) - pos).sqrMagnitude;
			// Picks the closest enabled anchor not covered by the position check mask; null when all
			// are disabled or blocked or none exist.
			if(distance < minDistance && pushCoord.enabled && !IsPositionBlocked(pushCoord.anchorPosition)){
				minDistance = distance;
				result = pushCoord;
			}
		}

		return result;
	}

	void OnDrawGizmos(){
		Gizmos.DrawWireSphere(transform.position, _collider.bounds.extents.x * 0.73f);

		if(_pushPoints.Length > 0){
			foreach(PushPoint pushPoint in _pushPoints){
				if (pushPoint.showGizmo && pushPoint.enabled) {
					Gizmos.color = Color.blue;
					Gizmos.DrawWireSphere(transform.TransformPoint(pushPoint.anchorPosition), 1f);

					Gizmos.color = pushPoint.pushBlocked ? Color.red : Color.green;
					Gizmos.DrawLine(transform.TransformPoint(pushPoint.pushCheckLineStart), transform.TransformPoint(pushPoint.pushCheckLineEnd));
					Gizmos.DrawWireSphere(transform.TransformPoint(pushPoint.pushCheckLineStart), 0.25f);
					Gizmos.DrawWireSphere(transform.TransformPoint(pushPoint.pushCheckLineEnd), 0.25f);

					Gizmos.color = pushPoint.navBlocked ? Color.red : Color.green;
					Gizmos.DrawLine(transform.TransformPoint(pushPoint.navCheckLineStart), transform.TransformPoint(pushPoint.navCheckLineEnd));
				}
			}
		}
	}

    void PlayAudio(AudioClipCollection clipCollection, bool loop) {
        // A random clip is picked on each start, and the collection's volume is applied.
        _audioSource.clip = clipCollection.RandomClip();
        _audioSource.volume = clipCollection.volume;
        _audioSource.loop = loop;
        _audioSource.Play();
    }

	public void StartPushing(PlayerPush p){
		this._playerPush = p;

        PlayAudio(_audioClips, _loopAudio);
    }

	public void StopPushing(){
		this._playerPush = null;
        // Clearing the point makes NavigationReachable return false until the next OnClick.
        _currentPushPoint = null;
        _audioSource.Stop();
    }

    void OnDestroy() {
        _audioSource.Stop();
    }
}
