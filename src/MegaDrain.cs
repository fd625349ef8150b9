using UnityEngine;

/// <summary>
/// Lets an enemy drain the nearest mini in range that can still be drained. It lets go when the
/// mini leaves range or is gone, when the drain is interrupted or complete, and when it is disabled.
/// </summary>
public class MegaDrain : MonoBehaviour {
    [SerializeField] private Animator _animator;

    private DrainableObject _target;

    private void Update() {
        if (_target == null && !ReferenceEquals(_target, null)) Release();
        if (_target != null) {
            if (Vector3.Distance(transform.position, _target.transform.position) > _target.DrainRange) {
                _target.StopDrain(this);
                Release();
            }
            return;
        }

        float nearest = float.PositiveInfinity;
        foreach (Transform mini in GroupManager.instance.GetGroup(GroupType.Mini)) {
            DrainableObject drainable = mini.GetComponent<DrainableObject>();
            float distance = Vector3.Distance(transform.position, mini.position);
            if (drainable != null && drainable.CanDrain && distance < drainable.DrainRange && distance < nearest) {
                nearest = distance;
                _target = drainable;
            }
        }
        if (_target != null) {
            _target.StartDrain(this);
            _animator.SetBool("Draining", true);
        }
    }

    private void OnDisable() {
        if (_target != null) {
            _target.StopDrain(this);
            Release();
        }
    }

    public void InterruptDrain() {
        Release();
    }

    public void DrainComplete() {
        Release();
    }

    private void Release() {
        _target = null;
        _animator.SetBool("Draining", false);
    }
}
