using System;
using UnityEngine;

/// <summary>
/// Makes a mini dance: it walks to the target and dances the dance for the duration, at once or
/// once it has arrived; then it stops, tells the callback and, when asked, is removed.
/// </summary>
public class MiniManiaDance : MonoBehaviour {
    [SerializeField] private NavMeshMovement _movement;
    [SerializeField] private Animator _animator;

    private NavTarget _target;
    private DanceType _dance;
    private Action _onDanceEnd;
    private bool _destroyWhenDone;
    private float _duration;
    private bool _dancing;
    private float _endTime;

    public void StartDance(DanceType dance, NavTarget target, Action onDanceEnd, bool danceOnArrival, bool destroyWhenDone, float duration) {
        _dance = dance;
        _target = target;
        _onDanceEnd = onDanceEnd;
        _destroyWhenDone = destroyWhenDone;
        _duration = duration;
        _movement.SetNavTarget(target);
        if (!danceOnArrival) {
            BeginDance();
        }
    }

    private void Update() {
        if (_target == null) {
            return;
        }
        if (!_dancing && Vector3.Distance(transform.position, _target.transform.position) <= _target.agentStoppingDistance) {
            BeginDance();
        }
        if (_dancing && _endTime <= Time.time) {
            EndDance();
        }
    }

    private void BeginDance() {
        _dancing = true;
        _endTime = Time.time + _duration;
        _animator.SetInteger("DanceType", (int) _dance);
        _animator.SetBool("Dance", true);
    }

    private void EndDance() {
        _dancing = false;
        _animator.SetBool("Dance", false);
        _movement.ClearTarget((int) _target.priority);
        _target = null;
        if (_onDanceEnd != null) {
            _onDanceEnd();
        }
        if (_destroyWhenDone) {
            Destroy(gameObject);
        }
    }
}
