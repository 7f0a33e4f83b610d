/*
 * Slides the pause menu in and out by tweening a value between 1600 and 0 through UpdateRect over
 * 0.5 s. Resume, Retry and Exit each slide the menu out first, then run DoResume, DoRetry or
 * DoExit on completion.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour 
{
	public void ShowMenu()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 1600, "to", 0, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "UpdateRect"));
	}

	public void HideMenu(string onCompleteMethod)
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1600, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "UpdateRect", "oncomplete", onCompleteMethod));
	}

	public void Resume()
	{
		HideMenu("DoResume");
	}
	
	private void DoResume()
	{
		FindObjectOfType<PauseHandler>().Pause();
	}

	public void Retry()
	{
		HideMenu("DoRetry");
	}

	private void DoRetry()
	{
		// Closing the gate this way ends in its completion method reloading the current scene.
		FindObjectOfType<Gate>().CloseGateAndRetry();
	}

	public void Exit()
	{
		HideMenu("DoExit");
	}

	private void DoExit()
	{
		Application.LoadLevel("LevelSelection");
	}
}
