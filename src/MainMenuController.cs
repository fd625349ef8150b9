/*
 * Drives the menu animator through named triggers and relays its state changes. Awake gives itself
 * to each MainMenuScreenState, and those behaviours call back on enter and exit. Entering a state
 * stores its hash statically and raises EnteredState. Exiting clears all triggers. Start replays
 * the stored state, so a reloaded menu reopens on its last screen, and GameController's
 * LoadingScene event switches to the loading screen.
 */
using System;
using UnityEngine;

public class MainMenuController : MonoBehaviour {
  [SerializeField] private Animator _animator;

  /// <summary>
  /// Static, so the value survives this instance; it stays null until a menu state has been
  /// entered.
  /// </summary>
  private static int? _lastState;
  private readonly int _characterSelectTrigger = Animator.StringToHash("CharacterSelect");
  private readonly int _levelSelectTrigger = Animator.StringToHash("LevelSelect");
  private readonly int _stickerAlbumTrigger = Animator.StringToHash("StickerAlbum");
  private readonly int _titleScreenTrigger = Animator.StringToHash("TitleScreen");
  private readonly int _loadingScreenTrigger = Animator.StringToHash("LoadingScreen");

  public event Action<int> EnteredState;

  private void Awake() {
    // If this runs after a state is entered, the behaviours still have a null MenuController and
    // report nothing.
    var behaviours = _animator.GetBehaviours<MainMenuScreenState>();
    foreach (var behaviour in behaviours) {
      behaviour.MenuController = this;
    }
  }

  private void OnEnable() {
    GameController.LoadingScene += HandleLoading;
  }

  private void OnDisable() {
    GameController.LoadingScene -= HandleLoading;
  }

  private void Start() {
    if (_lastState != null) {
      _animator.Play(_lastState.Value);
    }
  }

  public void ShowCharacterSelect() {
    Trigger(_characterSelectTrigger);
  }

  public void ShowLevelSelect() {
    Trigger(_levelSelectTrigger);
  }

  public void ShowStickerAlbum() {
    Trigger(_stickerAlbumTrigger);
  }

  public void ShowScanMenu() {
    Trigger(_loadingScreenTrigger);
    GameController.Instance.OpenScanMenu();
  }

  public void ShowTitle() {
    Trigger(_titleScreenTrigger);
  }

  public void OnMenuStateEnter(int state) {
    _lastState = state;

    if (EnteredState != null) {
      EnteredState.Invoke(state);
    }
  }

  public void OnMenuStateExit(int state) {
    // Clears any trigger still set, so it cannot fire a transition later from the next screen.
    ResetAllTransitionTriggers();
  }

  private void Trigger(int trigger) {
    _animator.SetTrigger(trigger);
  }

  private void ResetAllTransitionTriggers() {
    _animator.ResetTrigger(_characterSelectTrigger);
    _animator.ResetTrigger(_levelSelectTrigger);
    _animator.ResetTrigger(_stickerAlbumTrigger);
    _animator.ResetTrigger(_titleScreenTrigger);
    _animator.ResetTrigger(_loadingScreenTrigger);
  }

  private void HandleLoading() {
    Trigger(_loadingScreenTrigger);
  }
}
