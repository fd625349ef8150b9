/*
 * Asset pairing a character with its player prefab. The ability lock flags read the two stickers'
 * IsUnlocked on each access, so nothing is cached.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu]
public class PlayerCharacterSettings : ScriptableObject {

    public PrilenorCharacter character;

    public GameObject playerPrefab;

    [SerializeField] private StickerData _abilityOneSticker;
    [SerializeField] private StickerData _abilityTwoSticker;

    public bool abilityOneLocked {
        get { return !_abilityOneSticker.IsUnlocked; }
    }

    public bool abilityTwoLocked {
        get { return !_abilityTwoSticker.IsUnlocked; }
    }

}
