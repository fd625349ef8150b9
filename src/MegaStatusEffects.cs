using UnityEngine;

/// <summary>
/// What befalls an enemy: impacts knock it away from the point of impact; a knockout stun or a
/// band-aid holds it (navigation frozen, no draining) until the stun has run out, or until the
/// band-aid is gone or the enemy frees itself from it.
/// </summary>
public class MegaStatusEffects : MonoBehaviour, IImpactable {
    [SerializeField] private NavMeshMovement _movement;
    [SerializeField] private MegaDrain _drain;
    [SerializeField] private Animator _animator;
    [SerializeField] private float _knockbackSmooth = 5f;
    [SerializeField] private float _maxStuckTime = 5f;

    private Vector3 _knockback;
    private float _stunnedUntil;
    private GameObject _bandAid;
    private float _stuckUntil;
    private bool _held;

    public bool CanStick {
        get { return _bandAid == null; }
    }

    public void Stuck(GameObject bandAid) {
        _bandAid = bandAid;
        _stuckUntil = Time.time + _maxStuckTime;
        UpdateHold();
    }

    public void KnockoutStun(float duration) {
        _stunnedUntil = Mathf.Max(_stunnedUntil, Time.time + duration);
        UpdateHold();
    }

    public void OnImpact(Vector3 position, float force) {
        if (_bandAid == null) {
            _knockback = (transform.position - position).ReplaceY(0f).normalized * force;
        }
    }

    private void Update() {
        if (_bandAid != null && _stuckUntil < Time.time) {
            _bandAid.GetComponent<BandAid>().Unstuck(gameObject);
            _bandAid = null;
        }
        UpdateHold();
        transform.position += _knockback * Time.deltaTime;
        _knockback = Vector3.Lerp(_knockback, Vector3.zero, _knockbackSmooth * Time.deltaTime);
    }

    private void UpdateHold() {
        bool held = _stunnedUntil > Time.time || _bandAid != null;
        if (held == _held) {
            return;
        }
        _held = held;
        _movement.FreezeNavigation(held);
        if (_drain != null) {
            _drain.enabled = !held;
        }
        if (_animator != null) {
            _animator.SetBool("Stunned", held);
        }
    }
}
