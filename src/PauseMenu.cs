/*
 * Pauses the level and all audio whenever the overlay becomes active and fires its intro trigger.
 * Each button handler clears both pause flags before restarting, going to the menu, or resuming
 * with the exit trigger.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour {
	/************************/
	/***** Unity Inputs *****/
	/************************/

    [SerializeField]
    private Animator _animator;


	/******************/
	/***** Unity ******/
	/******************/
	
    void OnEnable() {
        // Both flags are set only when a level controller exists, so enabling the overlay outside
        // a level leaves audio playing.
        if (LevelController.instance != null) {
            LevelController.instance.Paused = true;
            AudioListener.pause = true;
        }
        if (_animator != null) {
            _animator.SetTrigger ("TransitionIn");
        }
    }

	/***********************/
	/***** Event Logic *****/
	/***********************/
	
	// Custom Methods
	
	public void ButtonRestart(){
        if (LevelController.instance != null) {
            LevelController.instance.Paused = false;
            AudioListener.pause = false;
        }
		
		// Reloads the scene at the current index. AudioListener.pause is global and outlives the
		// reload, so it is cleared first.
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void ButtonMenu(){
        if (LevelController.instance != null) {
            LevelController.instance.Paused = false;
            AudioListener.pause = false;
        }

		GameController.Instance.OpenMainMenu();
	}
	
	public void ButtonContinue(){
        if (_animator != null) {
            _animator.SetTrigger("TransitionOut");
        }
        if (LevelController.instance != null) {
            LevelController.instance.Paused = false;
            AudioListener.pause = false;
        }
	}

	private void Disable(){
		this.gameObject.SetActive(false);
	}
}
