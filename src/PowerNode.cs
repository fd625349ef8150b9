using UnityEngine;

/// <summary>
/// One power source made of several switches (for a door that hangs on more than one): IsPowered
/// combines the nodes' power by the mode; colour, reset and impulse pass on to every node.
/// </summary>
public class PowerNode : Switchable {
    [SerializeField] private Switchable[] _nodes;
    [SerializeField] private SwitchPowerNodeMode _mode;

    public override bool IsPowered() {
        int powered = 0;
        foreach (Switchable node in _nodes) {
            if (node.IsPowered()) {
                powered++;
            }
        }
        switch (_mode) {
            case SwitchPowerNodeMode.None:
                return powered == 0;
            case SwitchPowerNodeMode.All:
                return powered == _nodes.Length;
            case SwitchPowerNodeMode.NotAll:
                return powered < _nodes.Length;
            default:
                return powered > 0;
        }
    }

    public override void Colorize(Color c) {
        foreach (Switchable node in _nodes) {
            node.Colorize(c);
        }
    }

    public override void Reset() {
        foreach (Switchable node in _nodes) {
            node.Reset();
        }
    }

    public override void Impulse() {
        foreach (Switchable node in _nodes) {
            node.Impulse();
        }
    }
}
