/*
 * Opening the registration page sets the "used_mygnv" flag, which adds 20 points in
 * GetTotalPoints. It then starts uploading the new total and opens the page in the browser.
 */
using UnityEngine;
using System.Collections;

public class MyTORRALIOManager : MonoBehaviour {

	public void GoToHome(){
		FindObjectOfType<MenuPanel>().ShowMenu();
	}

	public void GoToMyTORRALIO(){
		PlayerPrefsManager.SaveValue("used_mygnv", true);
		// The coroutine is started by name, and OpenURL runs right after without waiting for the
		// upload.
		StartCoroutine("SendScoreToServer");
		Application.OpenURL("http://registration.example/Registrazione.aspx");
	}

	private IEnumerator SendScoreToServer() {
		string userID = PlayerPrefsManager.GetString("fbUserID");
		int totalScore = PlayerPrefsManager.GetTotalPoints();
		
		string queryString = "?method=sendScore&fb_id=" + userID + "&score=" + totalScore;
		string requestURL = PlayerPrefsManager.WSUrl + queryString;
		
		// The request is awaited, but its result is never read.
		WWW www = new WWW (requestURL);
		yield return www;
	}
}
