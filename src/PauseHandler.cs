/*
 * Toggles pause. While paused it disables the listed buttons, the timer, the current group's
 * updates, this button and the soundtrack, and it slides in the pause menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseHandler : MonoBehaviour 
{
	public Button[] buttonToDisable;
	public Timer timer;
	public TetrisGrid grid;

	private bool isPaused;

	public void Pause()
	{
		isPaused = !isPaused;

		foreach(Button btn in buttonToDisable)
		{
			btn.interactable = !isPaused;
		}

		timer.enabled = !isPaused;

		Group group = grid.GetCurrentGroup();

		if(group != null)
			group.Pause(isPaused);

		// With its own button disabled, resuming goes through PauseMenu, which calls Pause again
		// to toggle back.
		GetComponent<Button>().interactable = !isPaused;

		if(isPaused)
			GameObject.FindGameObjectWithTag("Soundtrack").GetComponent<AudioSource>().Pause();
		else
			GameObject.FindGameObjectWithTag("Soundtrack").GetComponent<AudioSource>().UnPause();

		if(isPaused)
			FindObjectOfType<PauseMenu>().ShowMenu();
	}
}
