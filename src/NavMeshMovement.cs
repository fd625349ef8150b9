/*
 * Drives a NavMeshAgent toward the best of several NavTargets, one slot per TargetPriority, and
 * feeds the result to the animator and to footstep audio. Each frame, EvaluateNavTargets scans the
 * slots in index order and follows the first one that passes the range, sight and path checks.
 * RefreshPath then re-checks the path at a fixed interval and either moves or stops the agent.
 * Targets tagged NavMarker are temporary: they are destroyed when replaced, when reached, or when
 * the agent stops. Other scripts add targets through SetNavTarget or SetNavMarker and pause
 * movement with FreezeMovement or FreezeNavigation.
 */
using System;
using UnityEngine;

public class NavMeshMovement : MonoBehaviour, IWhippable {

    [Header("Required Components")]
    [SerializeField] private NavMeshAgent _agent;
    [SerializeField] private Animator _animator;

    /// <summary>
    /// Captured in Awake; Update rescales these every frame, so direct changes to the agent's speed
    /// or acceleration are overwritten.
    /// </summary>
    private float _baseAcceleration;
    private float _baseSpeed;

    private bool _running;
    [SerializeField] private bool _panicking;
    [SerializeField] private bool _deaf;
    [SerializeField] private Transform _currentTarget;
    private TargetPriority _currentTargetPriority;

    [Header("Optional Components")]
    [SerializeField] private TrailRenderer _speedLinesTrail;

    /// <summary>
    /// Indexed by the int value of TargetPriority and sized to the number of its names, so each
    /// priority holds at most one target, and lower indexes are checked first.
    /// </summary>
    [Header("Visible for debugging")]
    private NavTarget[] _navTargets;

    private bool _freezeMovement = false;
    /// <summary>
    /// Set by StopAgent and cleared by MoveAgent; NavMeshWander reads it through IsStopped to
    /// decide when to wander.
    /// </summary>
    private bool _agentStopped;
    /// <summary>
    /// Time.time after which RefreshPath may check again; setting it to 0 lets the next call
    /// through at once.
    /// </summary>
    private float _pathRefreshTime;

    [Header("Variables")]
    [SerializeField] private float _pathRefreshInterval = 0.25f;
    private NavMeshPathStatus _pathStatus;

    [SerializeField] private LayerMask _groundLayerMask;
    [SerializeField] private LayerMask _lineOfSightLayerMask;

    [SerializeField] private bool _canRun = true;

    private float _startStoppingDistance;

    /// <summary>
    /// Copied from the chosen target's agentSpeedModifier; it scales speed and acceleration, and
    /// values above 1 turn on the speed-lines trail.
    /// </summary>
    private float _speedModifier = 1f;

    [Header("Audio")]
    [SerializeField] private bool _useAudioManager = false;
    [SerializeField] private AudioSource _audio;
    [SerializeField] private AudioClipCollection _footstepAudioClips;
    [SerializeField] private float _footstepInterval = 1f;
    /// <summary>
    /// Accumulated, speed-scaled time since the last footstep sound.
    /// </summary>
    private float _footstepTime;

    public Transform GetTarget {
        get { return _currentTarget; }
    }

    public bool IsFrozen {
        get { return _freezeMovement; }
    }

    public bool IsStopped {
        get { return _agentStopped; }
    }

    /// <summary>
    /// The whip's tip touched this enemy or mini: it is pulled along with the tip, at its own height.
    /// </summary>
    public void OnWhip(Vector3 position) {
        transform.position = position.ReplaceY(transform.position.y);
    }

    private void Awake() {
        _baseSpeed = _agent.speed;
        _baseAcceleration = _agent.acceleration;
        _currentTarget = null;
        _currentTargetPriority = TargetPriority.Primary;
        _startStoppingDistance = _agent.stoppingDistance;
    }

    private void Update() {
        if (!_agent.pathPending) {
            EvaluateNavTargets();
        }
        // An animator Panic value above 0.1 counts as panicking, which doubles speed like running
        // and suspends target following below.
        _panicking = _animator.GetFloat("Panic") > 0.1f;
        if (_running || _panicking) {
            // E.g. base speed 3.5 with modifier 1.5 gives 10.5 when running or panicking and 5.25
            // when walking.
            _agent.speed = _baseSpeed * 2 * _speedModifier;
        } else {
            _agent.speed = _baseSpeed * _speedModifier;
        }
        _agent.acceleration = _baseAcceleration * _speedModifier;
        if (_speedLinesTrail != null) {
            _speedLinesTrail.enabled = _speedModifier > 1;
        }

        if (_currentTarget != null && !_panicking) {
            if (!_agent.pathPending) {
                RefreshPath();
            }
            // Both the path's remaining distance and the straight-line distance must be under the
            // stopping distance, e.g. 0.8 and 0.9 against 1.
            if (_currentTarget != null && _agent.hasPath && _agent.remainingDistance < _agent.stoppingDistance &&
                Vector3.Distance(transform.position, _currentTarget.position) < _agent.stoppingDistance) { //prioritize stopping if we are close anyway
                ReachedTarget();
            }
        } else {
            // While panicking or without a target, the agent is stopped once; StopAgent also
            // discards a NavMarker target.
            if (!_agentStopped) {
                StopAgent();
            }
        }

        // Normalized speed for the animator is capped at 0.45 when walking, e.g. velocity 3 at
        // agent speed 4 gives 0.75, clamped to 0.45; running allows up to 1.
        float speed = Mathf.Clamp((_agent.velocity.magnitude / _agent.speed), 0, (_running || _panicking) ? 1f : 0.45f);
        _animator.SetFloat("MoveSpeed", speed, 0.1f, Time.deltaTime);

        if (_footstepAudioClips != null) {
            // Walking slows the footstep rate to 0.65 of the normalized speed.
            FootStepSound((_agent.velocity.magnitude / _agent.speed) * ((_running || _panicking) ? 1f : 0.65f));
        }
    }

    private void FixedUpdate() {
        RaycastHit hit;
        // Casts from height 1 down 2 units, finding ground between y = 1 and y = -1. baseOffset
        // eases toward the hit height at a rate of 5 per second, or back to 0 when nothing is hit,
        // and is always kept within 0 to 1.
        if (Physics.Raycast(gameObject.transform.position.ReplaceY(1f), Vector3.down, out hit, 2f, _groundLayerMask)) {
            _agent.baseOffset = Mathf.Clamp01(Mathf.Lerp(_agent.baseOffset, hit.point.y, Time.deltaTime * 5f));
        } else {
            _agent.baseOffset = Mathf.Clamp01(Mathf.Lerp(_agent.baseOffset, 0f, Time.deltaTime * 5f));
        }
    }

    private void FootStepSound(float f) {
        if (f > 0.1f) {
            // Example with _footstepInterval 1: running at full speed (f = 1) plays a step every
            // second, and walking at full speed (f = 0.65) about every 1.54 s. Dropping to f ≤ 0.1
            // restarts the count.
            _footstepTime += f * Time.deltaTime;
        } else {
            if (_footstepTime > 0) {
                _footstepTime = 0;
            }
        }
        if (_footstepTime > _footstepInterval) {
            _footstepTime = 0;
            // The sound either goes through the shared AudioManager at this position or restarts
            // the local source with a random clip.
            if (_useAudioManager) {
                AudioManager.instance.PlayAudio(this.transform.position, _footstepAudioClips, null);
            } else {
                _audio.Stop();
                _audio.clip = _footstepAudioClips.RandomClip();
                _audio.Play();
            }
        }
    }


    /// <summary>
    /// Builds a separate path to pos without touching the agent's current path; an inactive agent
    /// reports PathInvalid.
    /// </summary>
    public NavMeshPathStatus CheckPath(Vector3 pos) {
        if (_agent.isActiveAndEnabled) {
            NavMeshPath path = new NavMeshPath();
            _agent.CalculatePath(pos, path);
            return path.status;
        }

        return NavMeshPathStatus.PathInvalid;
    }

    public void FreezeMovement(bool b) {
        // Stops only on the change from unfrozen to frozen; while frozen MoveAgent does nothing,
        // but Update still evaluates targets.
        if (b && !_freezeMovement) {
            StopAgent();
        }
        _freezeMovement = b;
    }

    public void StopAgent() {
        // ReachedTarget runs first, so stopping destroys a NavMarker target and clears it;
        // autoBraking is turned off before the agent halts.
        ReachedTarget();
        if (_agent.enabled) {
            _agent.autoBraking = false;
            _agent.Stop();
            _agentStopped = true;
        }
    }

    public void MoveAgent() {
        if (!_freezeMovement) {
            _agent.autoBraking = true;
            _agent.Resume();
            _agentStopped = false;
            // Needs _currentTarget to be non-null. The path is cleared and recomputed to the
            // target's current position on every refresh, so a moving target is tracked, and a
            // target already inside stopping distance counts as reached at once.
            _agent.ResetPath();
            _agent.SetDestination(_currentTarget.position);
            if (Vector3.Distance(transform.position, _currentTarget.position) < _agent.stoppingDistance) {
                ReachedTarget();
            }
        }
    }

    public void FreezeNavigation(bool b) {
        if (b) {
            // Disabling this component halts Update and FixedUpdate, so MoveSpeed is zeroed here
            // because nothing else would update it.
            this.enabled = false;
            _agent.enabled = false;
            _animator.SetFloat("MoveSpeed", 0);
        } else {
            _agent.enabled = true;
            this.enabled = true;
        }
    }

    private void RefreshPath() {
        // With _pathRefreshInterval 0.25, a check at t = 10 blocks further checks until t passes
        // 10.25.
        if (_pathRefreshTime < Time.time) {
            _pathRefreshTime = Time.time + _pathRefreshInterval;
            if (_currentTarget.transform != null) {
                _pathStatus = CheckPath(_currentTarget.transform.position);
                if (_pathStatus == NavMeshPathStatus.PathComplete) {
                    MoveAgent();
                } else if (_pathStatus == NavMeshPathStatus.PathInvalid && _navTargets[((int) _currentTargetPriority)].ignorePathInvalid) {
                    MoveAgent();
                } else {
                    StopAgent();
                }
            } else {
                _agent.ResetPath();
                StopAgent();
            }
        }
    }

    private void ReachedTarget() {
        if (_currentTarget != null && _currentTarget.transform != null) {
            // Only NavMarker targets are consumed on arrival: the marker is destroyed and both the
            // current target and its slot are cleared, so the next evaluation can pick another
            // slot. Other targets stay and keep being followed.
            if (_currentTarget.transform.tag == "NavMarker") {
                Destroy(_currentTarget.transform.gameObject);
                _currentTarget = _navTargets[((int) _currentTargetPriority)].transform = null;
            }
        }
    }

    public void ClearTarget(int num) {
        _navTargets[num].transform = null;
        _currentTarget = null;
    }

    public void SetNavTarget(NavTarget n) {
        if (_navTargets == null || _navTargets.Length <= 0) {
            // Allocated on first use.
            _navTargets = new NavTarget[Enum.GetNames(typeof(TargetPriority)).Length];
        }
        int num = ((int) n.priority);

        // A replaced marker is destroyed so old marker objects do not collect under
        // NavMarkerGroup.
        if (_navTargets[num] != null) {
            Transform t = _navTargets[num].transform;
            if (t != null && t.transform.tag == "NavMarker") {
                Destroy(t.gameObject);
            }
        }
        _navTargets[num] = n;
    }

    private void EvaluateNavTargets() {
        if (_navTargets == null || _navTargets.Length <= 0)
            return;

        // The first passing slot wins, so lower indexes override higher ones; selecting the same
        // target again changes nothing.
        foreach (NavTarget navigationTarget in _navTargets) {
            if (navigationTarget == null || navigationTarget.transform == null)
                continue;

            if (CheckTarget(navigationTarget)) {
                if (_currentTarget != navigationTarget.transform) {
                    _currentTarget = navigationTarget.transform;
                    _currentTargetPriority = navigationTarget.priority;
                    _agent.stoppingDistance = navigationTarget.agentStoppingDistance;
                    _speedModifier = navigationTarget.agentSpeedModifier;
                    // Zeroing the timer lets the RefreshPath call below run immediately instead of
                    // waiting out the interval.
                    _pathRefreshTime = 0;
                    if (_canRun) {
                        _running = navigationTarget.run;
                    } else {
                        _running = false;
                    }
                    RefreshPath();
                }
                return;
            }
        }
        // No slot passed: stopping distance returns to its Awake value and the target is cleared,
        // so Update stops the agent.
        _agent.stoppingDistance = _startStoppingDistance;
        _currentTarget = null;
    }

    public Transform SetNavMarker(Vector3 pos, NavTargetSettings navSettings) {
        GameObject navMarker = new GameObject(this.gameObject.name + "_navMarker");
        navMarker.transform.position = pos;
        navMarker.transform.parent = GroupManager.instance.NavMarkerGroup;

        NavTarget navTarget = new NavTarget(navSettings);
        navTarget.transform = navMarker.transform;
        navTarget.transform.tag = "NavMarker";

        // The marker takes its priority from navSettings, so it replaces whatever target held that
        // slot.
        SetNavTarget(navTarget);

        return navMarker.transform;
    }

    public Transform SetNavMarker(Vector3 pos, NavTargetSettings navSettings, Color color) {
        GameObject navMarker = new GameObject(this.gameObject.name + "_navMarker");
        navMarker.transform.position = pos;
        navMarker.transform.parent = GroupManager.instance.NavMarkerGroup;

        NavTarget navTarget = new NavTarget(navSettings);
        navTarget.transform = navMarker.transform;
        // This overload also attaches a ManiaColor set to the given color.
        ManiaColor mColor = navMarker.AddComponent<ManiaColor>();
        mColor.MyColor = color;

        navTarget.transform.tag = "NavMarker";

        SetNavTarget(navTarget);

        return navMarker.transform;
    }

    /// <summary>
    /// The path is calculated only when the range and sight checks have both passed.
    /// </summary>
    private bool CheckTarget(NavTarget n) {
        if (!IsInsideDetectionRange(n))
            return false;

        if (!HasLineOfSight(n))
            return false;

        if (!HasCompletePath(n))
            return false;

        return true;
    }


    private bool IsInsideDetectionRange(NavTarget n) {
        if (!n.needsDetectionProximity)
            return true;

        // Being inside the range pushes a grace deadline forward. E.g. with timeout 1, a target
        // that leaves range at t = 20 still counts as detected (Maybe) until t = 21, then becomes
        // Nope.
        if (Vector3.Distance(transform.position, n.transform.position) < n.detectionRange) {
            n.lastDetectedTime = Time.time + n.lastDetectedTimeOut;
            n.hasDetected = NavCheckDebug.Yeah;
            return true;
        }
        if (n.lastDetectedTime > Time.time) {
            n.hasDetected = NavCheckDebug.Maybe;
            return true;
        }
        n.hasDetected = NavCheckDebug.Nope;
        return false;
    }

    public bool HasLineOfSight(NavTarget n) {
        if (!n.needsLineOfSight) {
            return true;
        }

        RaycastHit hit;
        // Both ends are raised by 0.3 units. Sight counts as clear when nothing on
        // _lineOfSightLayerMask is hit, or when the first hit is the target itself.
        Vector3 offset = new Vector3(0, 0.3f, 0);
        Physics.Linecast(transform.position + offset, n.transform.position + offset, out hit, _lineOfSightLayerMask);
        if (hit.collider == null || hit.collider.transform == n.transform) {
            n.lastSightedTime = Time.time + n.lastSightedTimeOut;
            n.hasLineOfSight = NavCheckDebug.Yeah;
            return true;
        }
        // Same grace rule as detection, using lastSightedTimeOut.
        if (n.lastSightedTime > Time.time) {
            n.hasLineOfSight = NavCheckDebug.Maybe;
            return true;
        }
        n.hasLineOfSight = NavCheckDebug.Nope;
        return false;
    }

    private bool HasCompletePath(NavTarget n) {
        NavMeshPathStatus status = CheckPath(n.transform.position);
        if (status == NavMeshPathStatus.PathComplete) {
            return true;
        }
        // ignorePathInvalid accepts targets that are off the navmesh, but a partial path is still
        // rejected.
        if (status == NavMeshPathStatus.PathInvalid && n.ignorePathInvalid) {
            return true;
        }
        return false;
    }


    private void OnDrawGizmos() {
        if (_currentTarget != null) {
            // Green when the last RefreshPath status was complete, red otherwise.
            Gizmos.color = (_pathStatus == NavMeshPathStatus.PathComplete) ? Color.green : Color.red;
            Gizmos.DrawWireSphere(_currentTarget.position, 1);
            Gizmos.DrawLine(transform.position, _currentTarget.position);
        }
    }
}
