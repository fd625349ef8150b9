/*
 * Animator state behaviour that forwards entering and leaving its state, by full path hash, to the
 * assigned MainMenuController. It does nothing while no controller is assigned.
 */
using UnityEngine;

public class MainMenuScreenState : StateMachineBehaviour {
  public MainMenuController MenuController { get; set; }

  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if (MenuController != null) {
      MenuController.OnMenuStateEnter(stateInfo.fullPathHash);
    }
  }

  public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    if (MenuController != null) {
      MenuController.OnMenuStateExit(stateInfo.fullPathHash);
    }
  }
}
