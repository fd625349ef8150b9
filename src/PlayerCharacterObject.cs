/*
 * Marks a player object with the PrilenorCharacter it represents, read through Character.
 */
using UnityEngine;

public class PlayerCharacterObject : MonoBehaviour {

    [SerializeField]
    private PrilenorCharacter _character;

    public PrilenorCharacter Character {
        get { return _character; }
    }
}
