/*
 * Tracks health for a creature that several MegaDrain instances can drain at once. Update
 * subtracts one point per second for each attached drainer, regenerates health when none are
 * attached, and calls Die once health reaches zero. Die tells each drainer the drain completed,
 * spawns the effect and the corpse, and destroys the object. StartDrain and StopDrain keep the
 * drainer list. Animation, particles and navigation freezing switch on with the first drainer and
 * switch off when the last one leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrainableObject : MonoBehaviour {
    [SerializeField]
    private NavMeshMovement _movement;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private ParticleSystem _drainParticleFX;
    private bool _drainImmunity;
    private bool _dead;
    /// <summary>
    /// x holds current health and y holds the maximum. Both start at _hpMax in Awake.
    /// </summary>
    private Vector2 _health;
    [SerializeField]
    private float _regenerate = 0f;
    [SerializeField]
    private float _hpMax = 10f;
    [SerializeField]
    private GameObject _dieFXPrefab;
    [SerializeField]
    private GameObject _corpseObject;
    [Header("Audio")]
    [SerializeField]
    private AudioSource _audioSource;
    [SerializeField]
    private AudioClipCollection _drainedAudioClips;
    [SerializeField]
    private AudioClipCollection _transformAudioClips;

    /// <summary>
    /// Holds distinct drainers, because StartDrain skips duplicates. Its count sets the drain rate
    /// and is capped through CanDrain.
    /// </summary>
    private List<MegaDrain> _drainers = new List<MegaDrain>();
    [SerializeField]
    private float _drainRange = 4f;
    [SerializeField]
    private int _maxSimultaniousDrainers = 3;

    private Color _myColor = Color.white;

    public Color SetColor {
        set {
            _myColor = value;
            _drainParticleFX.startColor = _myColor;
        }
    }

    public bool DrainImmunity {
        get { return _drainImmunity; }
        set { _drainImmunity = value; }
    }

    public float DrainRange {
        get { return _drainRange; }
    }

    /// <summary>
    /// False while immune or while the list is full. Example: with a cap of 3 and 3 drainers, no
    /// fourth drainer can join.
    /// </summary>
    public bool CanDrain {
        get { return !_drainImmunity && _drainers.Count < _maxSimultaniousDrainers; }
    }

    public bool DrainInProgress {
        get { return _drainers.Count > 0; }
    }

    void Awake() {
        _health = new Vector2(_hpMax, _hpMax);
    }

    void Update() {
        // _dead keeps Die from running again on the frames before Destroy takes effect.
        if (!_dead && _health.x <= 0f) {
            Die();
        }
        else if (_drainers.Count > 0) {
            // Turning on immunity while drained cuts off every current drainer on the next frame.
            // Otherwise two drainers over 0.5 s remove 1 health.
            if (_drainImmunity)
                InterruptDrain();
            else
                _health.x -= _drainers.Count * Time.deltaTime;
        }
        else {
            // Regeneration runs only while no drainer is attached, and the result is clamped to
            // between 0 and the maximum.
            if (_regenerate > 0f)
                _health.x = Mathf.Clamp(_health.x + _regenerate * Time.deltaTime, 0f, _health.y);
        }
    }

    /// <summary>
    /// Each drainer is notified before the list is cleared. StopDrain(null) then sees an empty list
    /// and resets the animator, the particles and navigation.
    /// </summary>
    public void InterruptDrain() {
        foreach (var drainer in _drainers) {
            drainer.InterruptDrain();
        }
        _drainers.Clear();
        StopDrain(null);
    }

    public void StartDrain(MegaDrain d) {
        // Animation, sound and particles start only for the first drainer. Later drainers just
        // join the list.
        if (_drainers.Count == 0) {
            if (_animator != null) {
                _animator.SetBool("Drained", true);
                _animator.SetTrigger("GetDrained");
                if (_drainedAudioClips != null)
                    _audioSource.PlayOneShot(_drainedAudioClips.RandomClip());
            }
            if (_drainParticleFX != null)
                _drainParticleFX.Play();
        }
        if (!_drainers.Contains(d)) {
            _drainers.Add(d);
        }
        // Navigation is frozen on every call, not only on the first one.
        if (_movement != null) {
            _movement.FreezeNavigation(true);
        }
    }

    public void StopDrain(MegaDrain d) {
        // After Die, the list is left as it is and calls from drainers have no effect.
        if (_dead)
            return;
        if (_drainers.Contains(d)) {
            _drainers.Remove(d);
        }
        if (_drainers.Count == 0) {
            if (_animator != null)
                _animator.SetBool("Drained", false);
            if (_drainParticleFX != null)
                _drainParticleFX.Stop();
            if (_movement != null)
                _movement.FreezeNavigation(false);
        }
    }

    private void Die() {
        _dead = true;
        // Drainers are told that the drain completed, not that it was interrupted. The list is not
        // cleared because the object is destroyed right after.
        foreach (var drainer in _drainers) {
            drainer.DrainComplete();
        }
        if (_dieFXPrefab != null) {
            GroupManager.instance.SpawnFX(_dieFXPrefab, transform.position + new Vector3(0f, 0.5f, 0f), Quaternion.identity);
        }
        if (_corpseObject != null) {
            Instantiate(_corpseObject, this.transform.position, this.transform.rotation);
        }
        if (_transformAudioClips != null)
            AudioManager.instance.PlayAudio(transform.position, _transformAudioClips);
        Destroy(this.gameObject);
    }
    
    /// <summary>
    /// Clamped to between 0 and the maximum. A negative amount lowers health but never below zero.
    /// </summary>
    public void Heal(float healthInc){
    	_health.x = Mathf.Clamp(_health.x + healthInc, 0f, _health.y);
    }
}
