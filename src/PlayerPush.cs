using UnityEngine;

/// <summary>
/// Lets the player push a box: Activate walks the player to the box's anchor, then it pushes and
/// stays at the anchor as the box moves; StopPushing lets go.
/// </summary>
public class PlayerPush : MonoBehaviour {
    [SerializeField] private NavMeshMovement _movement;
    [SerializeField] private NavTargetSettings _navTargetSettings;
    [SerializeField] private float _reachDistance = 1f;

    private PushableObject _box;
    private Vector3 _anchor;
    private bool _pushing;

    public void Activate(PushableObject box, Vector3 anchor) {
        StopPushing();
        _box = box;
        _anchor = anchor;
        _movement.SetNavMarker(box.transform.TransformPoint(anchor), _navTargetSettings);
    }

    /// <summary>
    /// Unfreezes movement only if pushing froze it, since abilities send this while they freeze it.
    /// </summary>
    public void StopPushing() {
        if (_pushing) {
            if (_box != null) {
                _box.StopPushing();
            }
            _movement.FreezeMovement(false);
        }
        _box = null;
        _pushing = false;
    }

    private void Update() {
        if (_box == null) {
            StopPushing();
            return;
        }
        Vector3 anchor = _box.transform.TransformPoint(_anchor).ReplaceY(transform.position.y);
        if (_pushing) {
            transform.position = anchor;
            transform.LookAt(_box.transform.position.ReplaceY(transform.position.y));
        } else if (Vector3.Distance(transform.position, anchor) <= _reachDistance) {
            _pushing = true;
            _movement.FreezeMovement(true);
            _box.StartPushing(this);
        }
    }
}
