/*
 * Level selection: each level button shows its stored best score against a required score, and a
 * button is locked when the level before it missed its target. The stored user name replaces the
 * login button when logged in.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionManager : MonoBehaviour {

	public Button[] levelButtons;
	public Button facebookButton;
	public Text fbUserLabel;

	// Use this for initialization
	void Start () {
		bool isAllowed = false;
		// isAllowed carries the previous button's result, and index 0 is never blocked. Example:
		// index 0 needs 1000 and index 1 needs 1500, so a score_level_1 best of 1200 unlocks index
		// 1.
		for (int i = 0; i < levelButtons.Length; i++) {
			Button levelButton = levelButtons[i];
			int bestScore = PlayerPrefsManager.GetInt("score_level_" + (i+1));
			int requiredScore = 1000 + (i * 500);
			Text label = levelButton.GetComponentInChildren<Text>();
			label.text = bestScore + "/" + requiredScore;
			if(i > 0 && !isAllowed){
				BlockLevel(levelButton);
			}

			if(bestScore >= requiredScore){
				isAllowed = true;
			} else {
				isAllowed = false;
			}
		}

		if (PlayerPrefsManager.GetBool ("is_logged")) {
			ShowUser();	
		}
	}

	public void GoToHome(){
		FindObjectOfType<MenuPanel> ().ShowMenu();
	}

	public void LevelSelected(Button sender){
		// The button's GameObject name must match the scene to load.
		string levelTo = sender.name;
		Application.LoadLevel (levelTo);
	}

	private void ShowUser(){
		fbUserLabel.text = PlayerPrefsManager.GetString ("fbUserFirstName") + " " + PlayerPrefsManager.GetString ("fbUserLastName");
		facebookButton.gameObject.SetActive (false);
	}

	private void BlockLevel(Button levelButton){
		levelButton.interactable = false;
		Image[] images = levelButton.GetComponentsInChildren<Image> ();
		foreach (Image image in images) {
			if(image.tag == "BlockedLevel"){
				image.enabled = true;
			}
		}
	}
}
