/*
 * Shows one character's sticker as a select button. Init fills the name and background images,
 * enables the button only for an unlocked sticker, and on click writes that character into
 * PlayerSelection as player one's choice. The selected marker tracks the static
 * PlayerOneCharacterSelected event, and OnDestroy unsubscribes from it.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

[SelectionBase]
public class CharacterSelectButton : MonoBehaviour {
  [SerializeField] private Image _nameImage;
  [SerializeField] private Image _backgroundImage;
  [SerializeField] private GameObject _lockedGameObject;
  [SerializeField] private Button _selectButton;
  [SerializeField] private GameObject _selectedGameObject;
  [SerializeField, CanBeNull] private StickerData _sticker;

  private void OnValidate() {
    // Clears an assigned sticker that has no character, so Start skips Init for it.
    if (_sticker != null && _sticker.Character == PrilenorCharacter.None) {
      _sticker = null;
    }
  }

  private void Start() {
    if (_sticker != null) {
      Init(_sticker);
    }
  }

  public void Init(StickerData sticker) {
    _sticker = sticker;

    // A missing background sprite keeps whatever sprite the image already has.
    if (_sticker.CharacterBackgroundSprite != null) {
      _backgroundImage.sprite = _sticker.CharacterBackgroundSprite;
    }
    _selectButton.interactable = sticker.IsUnlocked;
    _lockedGameObject.SetActive(!sticker.IsUnlocked);
    _nameImage.sprite = sticker.CharacterNameSprite;
    _nameImage.SetNativeSize();

    _selectButton.onClick.AddListener(() => {
      PlayerSelection.Instance.PlayerOneCharacter = sticker.Character;
    });

    // Sets the marker for the choice already made, before listening for changes.
    HandlePlayerOneSelected(PlayerSelection.Instance.PlayerOneCharacter);

    PlayerSelection.PlayerOneCharacterSelected += HandlePlayerOneSelected;
  }

  private void OnDestroy() {
    PlayerSelection.PlayerOneCharacterSelected -= HandlePlayerOneSelected;
  }

  private void HandlePlayerOneSelected(PrilenorCharacter character) {
    _selectedGameObject.SetActive(character == _sticker.Character);
  }
}
