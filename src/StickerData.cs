/*
 * Holds a sticker's fixed art and names plus an unlock flag kept only in memory, which
 * StickerDatabase saves and restores. A sticker in the Kandyman group counts as unlocked whatever
 * the flag says, so setting it to false still leaves that sticker unlocked.
 */
using System;
using UnityEngine;

/// <summary>
/// One sticker of the album. Kandyman's stickers are never locked; when another one is unlocked,
/// Unlocked is raised so the database can mark it as the new sticker.
/// </summary>
[CreateAssetMenu]
public class StickerData : ScriptableObject {
    public static event Action<StickerData> Unlocked;

    [SerializeField] private PrilenorCharacter _character;
    [SerializeField] private PrilenorCharacter _group;
    [SerializeField] private StickerSheetSlot _stickerSheetSlot;
    [SerializeField] private string _displayName;
    [SerializeField] private Sprite _stickerSprite;
    [SerializeField] private Sprite _characterBackgroundSprite;
    [SerializeField] private Sprite _characterNameSprite;

    private bool _isUnlocked;

    public PrilenorCharacter Character {
        get { return _character; }
    }

    public PrilenorCharacter Group {
        get { return _group; }
    }

    public StickerSheetSlot StickerSheetSlot {
        get { return _stickerSheetSlot; }
    }

    public string DisplayName {
        get { return _displayName; }
    }

    public Sprite StickerSprite {
        get { return _stickerSprite; }
    }

    public Sprite CharacterBackgroundSprite {
        get { return _characterBackgroundSprite; }
    }

    public Sprite CharacterNameSprite {
        get { return _characterNameSprite; }
    }

    public bool IsUnlocked {
        get { return _isUnlocked || _group == PrilenorCharacter.Kandyman; }
        set {
            // wasUnlocked is read through the getter, so a Kandyman-group sticker already counts
            // as unlocked and never raises Unlocked. Assigning true to a sticker that is already
            // unlocked raises nothing either.
            bool wasUnlocked = IsUnlocked;
            _isUnlocked = value;
            if (value && !wasUnlocked && Unlocked != null) {
                Unlocked(this);
            }
        }
    }
}
