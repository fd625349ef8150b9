/*
 * One character's page in the sticker album. It holds three slot transforms, and the album asks it
 * which one each sticker goes into.
 */
using System;
using UnityEngine;

public class StickerAlbumSheet : MonoBehaviour {
  [SerializeField] private PrilenorCharacter _characterGroup;
  [SerializeField] private RectTransform _characterSlot;
  [SerializeField] private RectTransform _ability1Slot;
  [SerializeField] private RectTransform _ability2Slot;

  public PrilenorCharacter CharacterGroup {
    get { return _characterGroup; }
  }

  private void OnValidate() {
    if (CharacterGroup != PrilenorCharacter.None) {
      // Renames the object in the editor, so group Bob gives the name BobSheet; a None group keeps
      // its name.
      name = _characterGroup + "Sheet";
    }
  }

  public RectTransform GetTransformForSlot(StickerSheetSlot stickerSheetSlot) {
    switch (stickerSheetSlot) {
      case StickerSheetSlot.Character:
        return _characterSlot;
      case StickerSheetSlot.Ability1:
        return _ability1Slot;
      case StickerSheetSlot.Ability2:
        return _ability2Slot;
      default:
        // StickerSheetSlot.None, or any value without a case, throws here.
        throw new ArgumentOutOfRangeException("stickerSheetSlot");
    }
  }
}
