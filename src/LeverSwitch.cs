using UnityEngine;

/// <summary>
/// A lever that flips between powered and unpowered each time it is toggled; Reset puts it back in
/// its start state. It holds whether it is flipped from its start state, so an impulse that comes
/// before it wakes is kept. One blow flips it once: a Toggle within _toggleInterval of the previous
/// Toggle call is ignored, so hits that keep coming flip it once; an Impulse flips it at once.
/// </summary>
public class LeverSwitch : Switchable {
    [SerializeField] private Renderer _renderer;
    [SerializeField] private SwitchState _startState;
    [SerializeField] private float _toggleInterval = 0.5f;

    private bool _flipped;
    private float _lastToggleTime = float.NegativeInfinity;

    public void Toggle() {
        bool sameBlow = Time.time - _lastToggleTime < _toggleInterval;
        _lastToggleTime = Time.time;
        if (!sameBlow) {
            _flipped = !_flipped;
        }
    }

    public override bool IsPowered() {
        return (_startState == SwitchState.Powered) != _flipped;
    }

    public override void Colorize(Color c) {
        _renderer.material.SetColor("_Color", c);
    }

    public override void Reset() {
        _flipped = false;
    }

    public override void Impulse() {
        _flipped = !_flipped;
    }
}
