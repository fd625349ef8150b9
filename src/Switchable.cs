using UnityEngine;

/// <summary>
/// Something in a switch chain: it tells whether it powers what hangs on it (doors), takes a
/// colour, and is reset or flipped by an impulse from another switch.
/// </summary>
public abstract class Switchable : MonoBehaviour {
    public abstract bool IsPowered();

    public abstract void Colorize(Color c);

    public abstract void Reset();

    public abstract void Impulse();
}
