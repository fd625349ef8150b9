/*
 * Builds the level list from the database, totals the earned stars and scrolls to the last
 * playable level. Start waits one frame after building before it focuses. Each time
 * MainMenuController reports entering the LevelSelect state, the list focuses again, and
 * ScrollList sweeps the scroll position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectScreen : MonoBehaviour {
  [SerializeField] private MainMenuController _mainMenuController;
  [SerializeField] private LevelSelectItem _levelSelectButtonPrefab;
  [SerializeField] private RectTransform _levelButtonRoot;
  [SerializeField] private ScrollRect _scrollRect;
  [SerializeField] private Text _totalStarsText;

  private RectTransform _currentLevelTransform;
  private readonly int _menuState = Animator.StringToHash("Base Layer.LevelSelect");

  private IEnumerator Start() {
    var allLevels = GameController.Instance.LevelDatabase.AllLevels;

    var earnedStars = 0;
    // The database's last level gets no button, and its three stars are taken out of the total
    // below.
    for (var i = 0; i < allLevels.Length - 1; i++) {
      var data = allLevels[i];
      var instance = Instantiate(_levelSelectButtonPrefab);
      instance.Init(data, i);
      instance.transform.SetParent(_levelButtonRoot, false);
      earnedStars += data.StarScore;

      if (data.IsPlayable) {
        // Later playable levels overwrite earlier ones, so focus lands on the last one.
        _currentLevelTransform = (RectTransform) instance.transform;
      }
    }

    _totalStarsText.text = string.Format("{0}/{1}", earnedStars, allLevels.Length * 3 - 3);

    _scrollRect.Rebuild(CanvasUpdate.Prelayout);
    yield return null;

    FocusOn(_currentLevelTransform);
  }

  private void OnEnable() {
    _mainMenuController.EnteredState += HandleEnteredState;
  }

  private void OnDisable() {
    _mainMenuController.EnteredState -= HandleEnteredState;
  }

  private void HandleEnteredState(int state) {
    if (state == _menuState) {
      FocusOn(_currentLevelTransform);
    }
  }

  private void FocusOn(RectTransform element) {
    if (element == null) {
      return;
    }

    // Works in rows of three using integer division: with 10 children, index 7 is row 2 of 3,
    // which gives 2/3.
    var pos = (float) (element.GetSiblingIndex() / 3) / (((_scrollRect.content.childCount - 1) / 3));
    // Normalized 1 is the top of a ScrollRect, so the first row maps to 1.
    _scrollRect.verticalNormalizedPosition = 1 - pos;
  }

  public void ScrollList() {
    StartCoroutine(ShowScrollList());
  }

  private IEnumerator ShowScrollList() {
    yield return new WaitForSeconds(0.1f);
    var val = 0.0f;

    do {
      val += Time.deltaTime * 1.5f;
      // Abs of cos falls from 1 to 0 and rises back to 1 as val reaches pi, which takes about 2.1
      // seconds.
      _scrollRect.verticalNormalizedPosition = Mathf.Abs(Mathf.Cos(val));
      yield return new WaitForEndOfFrame();
    } while (val < Mathf.PI);
  }
}
