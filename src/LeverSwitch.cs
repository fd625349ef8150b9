using UnityEngine;

/// <summary>
/// A lever that flips between powered and unpowered each time it is toggled; Reset puts it back in
/// its start state.
/// </summary>
public class LeverSwitch : Switchable {
    [SerializeField] private Renderer _renderer;
    [SerializeField] private SwitchState _startState;

    private SwitchState _state;

    private void Awake() {
        _state = _startState;
    }

    public void Toggle() {
        _state = _state == SwitchState.Powered ? SwitchState.Unpowered : SwitchState.Powered;
    }

    public override bool IsPowered() {
        return _state == SwitchState.Powered;
    }

    public override void Colorize(Color c) {
        _renderer.material.SetColor("_Color", c);
    }

    public override void Reset() {
        _state = _startState;
    }

    public override void Impulse() {
        Toggle();
    }
}
