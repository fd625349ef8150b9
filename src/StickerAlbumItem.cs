/*
 * Shows one album sticker, using its own sprite when unlocked and the shared locked sprite
 * otherwise, and always sets the display name.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickerAlbumItem : MonoBehaviour {
  [SerializeField] private Image _stickerImage;
  [SerializeField] private Text _nameText;

  public void Init(StickerData data, Sprite lockedSprite) {
    _stickerImage.sprite = data.IsUnlocked ? data.StickerSprite : lockedSprite;
    _stickerImage.SetNativeSize();

    _nameText.text = data.DisplayName;
  }
}
