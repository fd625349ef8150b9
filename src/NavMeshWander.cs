/*
 * Sends an idle agent on random short trips. While movement is enabled and stopped, WanderAround
 * waits out a random delay, then picks a point up to _wanderRadius away on X and Z, snaps it to
 * the navmesh and sets it as a NavMarker target. The wander marker is destroyed as soon as
 * movement follows a different target; StopWandering does the same and postpones the next trip.
 */
using UnityEngine;

public class NavMeshWander : MonoBehaviour {
    [Header("Required components")]
    [SerializeField] private NavMeshMovement _movement;
    [SerializeField] private NavTargetSettings _navTargetSettings;

    [Header("Variables")]
    [SerializeField] private Vector2 _wanderTimeRange;
    [SerializeField] private float _wanderRadius;

    private float _wanderTime;
    private Transform _wanderTarget;

    public bool IsWandering {
        get { return _wanderTarget != null; }
    }

    public Transform Target {
        get { return _wanderTarget; }
    }

    private void Update() {
        if (_movement.enabled) {
            if (_movement.IsStopped) {
                WanderAround();
            } else {
                if (_wanderTarget != null && _movement.GetTarget != _wanderTarget) {
                    // Movement has switched to another target, so the wander marker is dropped.
                    Destroy(_wanderTarget.gameObject);
                    _wanderTarget = null;
                }
            }
        }
    }

    public void StopWandering() {
        if (_wanderTarget != null) {
            Destroy(_wanderTarget.gameObject);
            _wanderTarget = null;
            // The next trip is at least _wanderTimeRange.x seconds away.
            _wanderTime = Time.time + _wanderTimeRange.x;
        }
    }

    private void WanderAround() {
        if (_wanderTime < Time.time) {
            // E.g. with range (2, 5), the next trip comes 2 to 5 s later, even if sampling fails
            // below and no marker is set.
            _wanderTime = Time.time + UnityEngine.Random.Range(_wanderTimeRange.x, _wanderTimeRange.y);
            Vector3 pos = transform.position + new Vector3(UnityEngine.Random.Range(-_wanderRadius, _wanderRadius), 0, UnityEngine.Random.Range(-_wanderRadius, _wanderRadius));
            NavMeshHit hit;
            // Points with no navmesh within 10 units are skipped.
            if (NavMesh.SamplePosition(pos, out hit, 10f, NavMesh.AllAreas)) {
                pos = hit.position;
                _wanderTarget = _movement.SetNavMarker(pos, _navTargetSettings);
            }
        }
    }
}
