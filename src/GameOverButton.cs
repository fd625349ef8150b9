/*
 * Forwards a UI button press to GameController to open the main menu.
 */
using UnityEngine;

public class GameOverButton : MonoBehaviour 
{
	public void OpenMainMenu()
	{
		GameController.Instance.OpenMainMenu();
	}
}
