/// <summary>
/// P1 is 0, the default.
/// </summary>
public enum PlayerNum { P1, P2 }
