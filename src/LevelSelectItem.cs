/*
 * Sets up one level button: it names the object from the zero-based index, shows earned stars and
 * the level number, and locks the button when the level isn't playable.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectItem : MonoBehaviour {
  [SerializeField] private Button _button;
  [SerializeField] private Text _levelNumText;
  [SerializeField] private Image[] _starSlots;
  [SerializeField] private GameObject _lockedIcon;

  public void Init(LevelData level, int num) {
    // Index 0 names the object Level01, and the text below shows 01.
    name = string.Format("Level{0:00}", num + 1);

    _button.onClick.AddListener(() => {
      GameController.Instance.OpenLevel(level);
    });

    for (var i = 0; i < _starSlots.Length; i++) {
      _starSlots[i].gameObject.SetActive(i < level.StarScore);
    }

    _levelNumText.text = (num + 1).ToString("00");

    _button.interactable = level.IsPlayable;
    _levelNumText.gameObject.SetActive(level.IsPlayable);
    _lockedIcon.SetActive(!level.IsPlayable);
  }
}
