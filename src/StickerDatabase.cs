/*
 * Tracks the newest unlocked sticker by subscribing to the static StickerData.Unlocked event in
 * OnEnable, and ignores stickers that are not in its own array. Save writes a count, then one
 * boolean for each sticker by position, and Load reads them back in the same order.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Every sticker of the album and the one unlocked last, until ResetNewSticker; saves and loads
/// which stickers are unlocked.
/// </summary>
[CreateAssetMenu]
public class StickerDatabase : ScriptableObject, IArchivable {
    [SerializeField] private StickerData[] _allStickers = new StickerData[0];

    private StickerData _newSticker;

    public StickerData[] AllStickers {
        get { return _allStickers; }
    }

    public StickerData NewSticker {
        get { return _newSticker; }
    }

    private void OnEnable() {
        StickerData.Unlocked += HandleUnlocked;
    }

    private void HandleUnlocked(StickerData sticker) {
        if (Array.IndexOf(_allStickers, sticker) >= 0) {
            _newSticker = sticker;
        }
    }

    public void ResetNewSticker() {
        _newSticker = null;
    }

    public void Save(BinaryWriter writer, int version) {
        writer.Write(_allStickers.Length);
        foreach (StickerData sticker in _allStickers) {
            writer.Write(sticker.IsUnlocked);
        }
    }

    public void Load(BinaryReader reader, int version) {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++) {
            bool unlocked = reader.ReadBoolean();
            if (i < _allStickers.Length) {
                _allStickers[i].IsUnlocked = unlocked;
            }
        }
        // Load sets IsUnlocked, which raises Unlocked for each sticker restored as unlocked.
        // Clearing the new sticker afterwards keeps restored stickers from showing as new.
        ResetNewSticker();
    }
}
