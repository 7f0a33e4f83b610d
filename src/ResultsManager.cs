/*
 * Shows the result of the level just played, using the prefs "actual_level_win", "actual_level"
 * and "actual_score_level_N". It stores a new best score and uploads the updated total, then
 * animates the panel and buttons in. The retry and next buttons play the exit animation and load
 * the target scene once it has finished, except when next goes straight home.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using MiniJSON;

public class ResultsManager : MonoBehaviour {

	public GameObject scorePanel;
	public GameObject retryButton;
	public GameObject nextButton;

	public Text title;
	public Text scoreTitle;
	public Text retryTitle;
	public Text nextTitle;

	// Use this for initialization
	void Start () {

		bool wonLevel = PlayerPrefsManager.GetBool("actual_level_win");
		int levelInfo = PlayerPrefsManager.GetInt("actual_level");
		int actualScore = PlayerPrefsManager.GetInt("actual_score_level_" + levelInfo);

		scoreTitle.text = "" + actualScore;

		if (wonLevel) {
			title.text = "BOARDING COMPLETED!";
			retryTitle.text = "PLAY AGAIN LEVEL " + levelInfo;
			// Level 9 is the last, so winning it turns the next button into a way back home.
			if(levelInfo < 9){
				nextTitle.text = "PLAY NEXT LEVEL";
			}else{
				nextTitle.text = "HOME";
			}
		}else{
			title.text = "LEVEL NOT EXCEEDED";
			retryTitle.text = "PLAY AGAIN";
			nextTitle.text = "HOME";
		}
		
		// The saved best changes only when the new score is higher. Because the upload calls
		// GetTotalPoints after this save, the total it sends includes the new best.
		int prevScore = PlayerPrefsManager.GetInt("score_level_"+levelInfo);
		if(actualScore > prevScore){
			PlayerPrefsManager.SaveValue("score_level_"+levelInfo, actualScore);
			StartCoroutine("SendScoreToServer");
		}
		

		PlayEntranceAnimation ();
	}

	public void PlayAgain(){
		PlayExitAnimation ();
		// 1.8s is the 1.5s exit tween plus the retry button's 0.3s delay, so the scene changes
		// after every element has left the screen.
		Invoke ("LoadRetryLevel", 1.8f);
	}

	public void NextButtonPressed(){
		// The choice depends on the label text set in Start, so changing that string also changes
		// what this button does.
		if(nextTitle.text == "HOME"){
			Application.LoadLevel ("Home");
		}else{
			PlayExitAnimation ();
			Invoke ("LoadNextLevel", 1.8f);
		}
	}

	private void PlayEntranceAnimation(){
		iTween.ValueTo(scorePanel, iTween.Hash("from", 1700f, "to", 295f, "time", 1.5f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "UpdateRect"));
		iTween.ValueTo(retryButton, iTween.Hash("from", -1250f, "to", -371f, "time", 1.5f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "UpdateRect"));
		// The next button enters 0.3s after the others.
		iTween.ValueTo(nextButton, iTween.Hash("from", -1250f, "to", -620f, "time", 1.5f, "easetype", iTween.EaseType.easeInOutCubic, "delay", 0.3f, "onupdate", "UpdateRect"));
	}

	private void PlayExitAnimation(){
		iTween.ValueTo(scorePanel, iTween.Hash("from", 295f, "to", 1700f, "time", 1.5f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "UpdateRect"));
		iTween.ValueTo(retryButton, iTween.Hash("from", -371f, "to", -1250f, "time", 1.5f, "easetype", iTween.EaseType.easeInOutCubic, "delay", 0.3f, "onupdate", "UpdateRect"));
		iTween.ValueTo(nextButton, iTween.Hash("from", -620f, "to", -1250f, "time", 1.5f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "UpdateRect"));
	}

	private void LoadRetryLevel(){
		int levelInfo = PlayerPrefsManager.GetInt("actual_level");
		Application.LoadLevel ("Level" + levelInfo);
	}

	private void LoadNextLevel(){
		int levelInfo = PlayerPrefsManager.GetInt("actual_level");
		// Loads the level after the one just played, for example Level4 after level 3.
		Application.LoadLevel ("Level" + (levelInfo + 1));
	}

	private IEnumerator SendScoreToServer() {
		string userID = PlayerPrefsManager.GetString("fbUserID");
		int totalScore = PlayerPrefsManager.GetTotalPoints();
		
		string queryString = "?method=sendScore&fb_id=" + userID + "&score=" + totalScore;
		string requestURL = PlayerPrefsManager.WSUrl + queryString;
		
		WWW www = new WWW (requestURL);
		yield return www; 
		
		if (string.IsNullOrEmpty(www.error))
		{
			//parsifico la risposa del WS
			string response = www.text;
			Dictionary<string, object> jsonResp = Json.Deserialize(response) as Dictionary<string, object>;
			
			// The code is only logged. Nothing else depends on the reply.
			int code = Convert.ToInt32(jsonResp["code"]);
			Debug.Log("WS SendScore response: " + code);
			
		}else{
			Debug.Log(www.error);
		}
	}
}
