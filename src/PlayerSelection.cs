/*
 * A lazily created singleton holds player one's character. Every assignment, even of the current
 * value, raises PlayerOneCharacterSelected with that value. LevelController reads the character in
 * Start to pick the player's settings.
 */
using System;

/// <summary>
/// Who plays: the character chosen for player one, Kandyman until another is chosen.
/// </summary>
public class PlayerSelection {
    public static event Action<PrilenorCharacter> PlayerOneCharacterSelected;

    private static PlayerSelection _instance;

    private PrilenorCharacter _playerOneCharacter = PrilenorCharacter.Kandyman;

    public static PlayerSelection Instance {
        get {
            // Created on first access, and held in a static field rather than on a scene object.
            if (_instance == null) {
                _instance = new PlayerSelection();
            }
            return _instance;
        }
    }

    public PrilenorCharacter PlayerOneCharacter {
        get { return _playerOneCharacter; }
        set {
            _playerOneCharacter = value;
            if (PlayerOneCharacterSelected != null) {
                PlayerOneCharacterSelected(value);
            }
        }
    }
}
