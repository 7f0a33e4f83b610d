/*
 * Builds the per-level scores screen from saved prefs. For each cell it shows the best score
 * against that level's maximum, and locks the cell unless the previous level reached its maximum
 * and the player is logged in. It also shows the running total from
 * PlayerPrefsManager.GetTotalPoints, and its buttons open the menu or load scenes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyScoresManager : MonoBehaviour {

	public GameObject[] levelCells;
	public Sprite blockedCellBg;
	public Text totalPointsLabel;

	// Use this for initialization
	void Start () {

		bool unlock = false;

		for (int i=0; i<levelCells.Length; i++) {
			Image cellImg = levelCells[i].GetComponent<Image>();

			// Cell i maps to the 1-based key, so cell 0 reads "score_level_1".
			int score = PlayerPrefsManager.GetInt ("score_level_" + (i + 1));
			// The maximum grows by 500 per level: level 1 is 1000, level 3 is 2000.
			int maxLeveScore = 1000 + (500 * i);

			Text[] cellTxt = cellImg.GetComponentsInChildren<Text>();
			foreach (Text txt in cellTxt) {
				if(txt.gameObject.name == "Points") {
					txt.text = score + "/" + maxLeveScore;
					break;
				}
			}

			// The first cell is never locked. Any later cell is locked when the previous level
			// fell short of its maximum or "is_logged" is false.
			if(i > 0){
				if(!unlock || !PlayerPrefsManager.GetBool("is_logged")){
					BlockLevel(levelCells[i]);
				}
			}

			// The unlock value is read by the next iteration, so it describes only the level just
			// processed.
			if(score >= maxLeveScore){
				unlock = true;
			}else{
				unlock = false;
			}
		}

		totalPointsLabel.text = "Total score: " + PlayerPrefsManager.GetTotalPoints();

	}

	public void GoToHome(){
		FindObjectOfType<MenuPanel>().ShowMenu();
	}

	public void PlayLevel(int index){
		Application.LoadLevel("Level" + index);
	}

	public void ShowRankings(){
		Application.LoadLevel("Rankings");
	}


	/// <summary>
	/// Swaps the cell background to the locked sprite, hides its "Points" and "Play" texts, makes
	/// the first Button found under the cell non-interactive, and enables the first Image named
	/// "Lock".
	/// </summary>
	private void BlockLevel(GameObject cell){
		Image cellImg = cell.GetComponent<Image> ();
		cellImg.sprite = blockedCellBg;

		Text[] texts = cellImg.GetComponentsInChildren<Text>();
		foreach (Text txt in texts) {
			if(txt.gameObject.name == "Points"){
				txt.enabled = false;
			}else if(txt.gameObject.name == "Play"){
				txt.enabled = false;
			}
		}

		Button playButton = cell.GetComponentInChildren<Button> ();
		playButton.interactable = false;

		Image[] cellImgs = cell.GetComponentsInChildren<Image>();
		foreach (Image img in cellImgs) {
			if(img.gameObject.name == "Lock"){
				img.enabled = true;
				break;
			}
		}
	}
}
