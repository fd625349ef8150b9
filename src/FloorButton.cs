/*
 * A pressure plate that acts as a Switchable. Each frame it tests a sphere above the plate for
 * colliders in a layer mask, and it switches whenever the result differs from its activated state.
 * Pressing down plays a sound, calls Impulse on every toggle target and calls Reset on every reset
 * target. Options keep it pressed for good once pressed, or hold it pressed for a set time even
 * after the sphere empties. IsPowered reports the activated flag to consumers such as Door.
 */
using UnityEngine;

public class FloorButton : Switchable {
	
	[Header("Required Components")]
	[SerializeField]
	private Animator _animator;
	
	[SerializeField]
	private Renderer _renderer;
	
	[Header("Audio stuff")]
	[SerializeField]
	private AudioSource _audio;
	
	[SerializeField]
	private AudioClip _switchDownSFX;
	
	[SerializeField]
	private AudioClip _switchUpSFX;
	
	[Header("Variables")]

	[SerializeField]
	private bool _colorizeState = false;

	[SerializeField]
	private bool _startsPressed = false;

    [SerializeField]
	private bool _stayPressed = false;
	
	[SerializeField]
	private float _pressedDuration;

	[SerializeField]
	private float _hitCheckRadius = 2f;
	
	[SerializeField]
	private Vector3 _hitCheckPosition = new Vector3(0,0.5f,0);

	[SerializeField]
	private LayerMask _hitCheckLayerMask;
	
	[SerializeField]
	private Switchable[] _toggleOnPress;

	[SerializeField]
	private Switchable[] _resetOnPress;

	/// <summary>
	/// The time until which a timed press stays held. Switch sets it to the current time plus the
	/// duration.
	/// </summary>
	private float _pressedTime;

	private bool _pressed;
	
	/// <summary>
	/// The state reported by IsPowered. _pressed is the raw input, and this field is the last state
	/// applied.
	/// </summary>
	private bool _activated;

	private Color _color = Color.white;
	
	void Awake(){
		if(_startsPressed){
			// Going through Switch also runs the chain, so linked targets receive Impulse and
			// Reset during Awake.
			_pressed = true;
			Switch(_pressed);
		}

		// When the plate does not start pressed, _activated is still false here, so the plate
		// starts red.
		if (_colorizeState)
			Colorize(_activated ? Color.green : Color.red);
	}

	public override bool IsPowered(){
		return _activated;
	}

	public override void Colorize(Color c){
		_color = c;
		_renderer.material.SetColor("_Color", c);
	}
	
	void Update(){
        // Once pressed with _stayPressed set, checks stop until Reset or Impulse clears _pressed.
        if (_stayPressed && _pressed) {
            return;
        }

        // Example: with a duration of 2 and a press at t=10, the plate stays held until t=12,
        // after which the sphere check decides again.
        if (_pressedDuration > 0f && _pressedTime > Time.time) {
            _pressed = true;
        } else {
			_pressed = Physics.CheckSphere(transform.TransformPoint(_hitCheckPosition), _hitCheckRadius, _hitCheckLayerMask);
			if (_pressed != _activated) {
				Switch(_pressed);
			}
        }
    }

	/// <summary>
	/// Setting _pressedTime to now ends any timed hold, so the next Update reads the sphere again.
	/// </summary>
	public override void Reset(){
		_pressed = false;
		_pressedTime = Time.time;
		if (_pressed != _activated) {
			Switch(_pressed);
		}
    }
	
	public void Switch(bool b){
		_animator.SetBool("Pressed", b);
		_audio.PlayOneShot(b ? _switchDownSFX : _switchUpSFX);

		// Only a press starts the timer. A release leaves the previous value in place.
		if (b && _pressedDuration > 0) {
			_pressedTime = Time.time + _pressedDuration;
		}
		_activated = b;
		
		//activate chain that needs to be activated
		if (b){
			foreach(Switchable s in _toggleOnPress){
				s.Impulse();
			}
		}

		if (b) {
			foreach (Switchable s in _resetOnPress) {
				s.Reset();
			}
		}

		if (_colorizeState) {
			Colorize(_activated ? Color.green : Color.red);
		}
	}
	
	/// <summary>
	/// Flips the state directly without calling Impulse or Reset on linked targets and without
	/// starting the press timer.
	/// </summary>
	public override void Impulse(){
		_pressed = !_pressed;
		_activated = _pressed;
		_animator.SetBool("Pressed", _activated);
		_audio.PlayOneShot(_activated ? _switchDownSFX : _switchUpSFX);

		if (_colorizeState) {
			Colorize(_activated ? Color.green : Color.red);
		}
	}

	void OnDrawGizmosSelected(){
		Gizmos.color = _color;
		Gizmos.DrawWireSphere(transform.TransformPoint(_hitCheckPosition), _hitCheckRadius);

		// Lines are drawn only when the first entry is set. Null entries are skipped.
		if(_toggleOnPress.Length > 0 && _toggleOnPress[0] != null ){
			foreach(Switchable switchable in _toggleOnPress){
				if(switchable != null) {
					Gizmos.DrawLine(transform.position, switchable.transform.position);
					Gizmos.DrawWireSphere(switchable.transform.position, 0.5f);
				}
			}
		}
	}
}
