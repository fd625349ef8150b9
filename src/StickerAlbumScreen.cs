/*
 * Fills the sticker album. Every StickerAlbumSheet among the children is indexed by its character
 * group, and each database sticker gets an item placed in its sheet's slot. The newly earned
 * sticker gets a marker. After one frame the view scrolls to that sticker's sheet, and the new
 * sticker is then cleared in the database.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StickerAlbumScreen : MonoBehaviour {
  [SerializeField] private StickerDatabase _stickerDatabase;
  [SerializeField] private RectTransform _stickerAlbumRoot;
  [SerializeField] private GameObject _newPrefab;
  [SerializeField] private StickerAlbumItem _stickerPrefab;
  [SerializeField] private ScrollRect _scrollRect;
  [SerializeField] private Sprite _lockedSprite;

  private IEnumerator Start() {
    var groupDict = new Dictionary<PrilenorCharacter, StickerAlbumSheet>();
    var sheets = GetComponentsInChildren<StickerAlbumSheet>();
    foreach (var sheet in sheets) {
      // A later sheet with the same group replaces an earlier one.
      groupDict[sheet.CharacterGroup] = sheet;
    }

    var allStickers = GameController.Instance.StickerDatabase.AllStickers;
    RectTransform focusElement = null;
    foreach (var sticker in allStickers) {
      var instance = Instantiate(_stickerPrefab);
      // A sticker with no matching sheet is still created and initialized, but it is left
      // unparented.
      if (groupDict.ContainsKey(sticker.Group)) {
        var parent = groupDict[sticker.Group].GetTransformForSlot(sticker.StickerSheetSlot);
        instance.transform.SetParent(parent, false);

        if (_stickerDatabase.NewSticker == sticker) {
          var newPrefab = Instantiate(_newPrefab);
          newPrefab.transform.SetParent(instance.transform, false);
          focusElement = groupDict[sticker.Group].transform as RectTransform;
        }
      }

      instance.Init(sticker, _lockedSprite);
    }

    yield return null;

    if (focusElement != null) {
      FocusOn(focusElement);
    }
    _stickerDatabase.ResetNewSticker();
  }

  private void FocusOn(RectTransform element) {
    if (element == null) {
      return;
    }

    // Divides the sheet's index by the last index: the third of five children, index 2, gives 2/4
    // = 0.5.
    var pos = (float) element.GetSiblingIndex() / (_scrollRect.content.childCount - 1);
    _scrollRect.horizontalNormalizedPosition = pos;
  }
}
