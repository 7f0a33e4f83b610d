/*
 * Slides the menu on and off screen with a half-second iTween value tween, and loads the home,
 * level selection, scores and rankings scenes by name.
 */
using UnityEngine;

public class MenuPanel : MonoBehaviour {

	public void ShowMenu(){
		// iTween sends each eased value, from 340 down to 0, to an UpdateRect method on this same
		// object. HideMenu runs the same tween in reverse.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 340f, "to", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "UpdateRect"));
	}

	public void HideMenu(){
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 340f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "UpdateRect"));
	}

	public void GoHome(){
		Application.LoadLevel("Home");
	}

	public void GoLevels(){
		Application.LoadLevel("LevelSelection");
	}

	public void GoScores(){
		Application.LoadLevel("MyScores");
	}

	public void GoRankings(){
		Application.LoadLevel("Rankings");
	}
}
