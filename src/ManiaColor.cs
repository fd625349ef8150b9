using UnityEngine;

/// <summary>
/// The colour that a marker of a mania carries.
/// </summary>
public class ManiaColor : MonoBehaviour {
    private Color _myColor = Color.white;

    public Color MyColor {
        get { return _myColor; }
        set { _myColor = value; }
    }
}
