/*
 * Fetches the leaderboard from the web service when the scene starts. On a reply with code 200 it
 * fills the ranking cells with names and scores, hides any cells left over, fades out the loading
 * label and slides the panel and the button into place. Any failure leaves an error message in the
 * loading label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

public class RankingManager : MonoBehaviour {

	public GameObject[] cells;
	public RectTransform rankPanel;
	public RectTransform fbButton;
	public Text loadingLabel;
	public Text totalPointsLabel;

	// Use this for initialization
	IEnumerator Start() {
		string queryString = "?method=getLeaderboard";

		string requestURL = PlayerPrefsManager.WSUrl + queryString;
		
		WWW www = new WWW (requestURL);
		yield return www; 

		// An empty error means the request finished. The body still has to parse and carry code
		// 200 before it counts as success.
		if (string.IsNullOrEmpty(www.error))
		{
			//parsifico la risposa del WS
			string response = www.text;
			Dictionary<string, object> jsonResp = Json.Deserialize(response) as Dictionary<string, object>;
			
			// If the body is not a JSON object, code becomes 0 and takes the error branch.
			int code = jsonResp == null ? 0 : Convert.ToInt32(jsonResp["code"]);
			if(code != 200){
				loadingLabel.text = "Error loading rankings!\nRetry later..";
			}else{
				ShowRankings(jsonResp);
			}
		}
		else
		{
			//errore nella connessione
			loadingLabel.text = "Error loading rankings!\nRetry later..";
		}
	}

	public void GoToHome(){
		FindObjectOfType<MenuPanel>().ShowMenu();
	}

	private void ShowRankings(Dictionary<string, object> jsonResp){
		// "content" is read as a list of objects, each with "name", "surname" and "score".
		List<object> rankings = jsonResp["content"] as List<object>;

		for (int i=0; i<cells.Length; i++) {
			GameObject cell = cells[i];

			// Entries beyond the number of cells are not shown. When there are fewer entries than
			// cells, the remaining cells are hidden.
			if(i < rankings.Count){
				Dictionary<string, object> info = rankings[i] as Dictionary<string, object>;
				FillCellInfo(cell, info);

			}else{
				HideCell(cell);
			}

		}

		totalPointsLabel.text = "Your total score: " + PlayerPrefsManager.GetTotalPoints();

		// The label fades over 0.5s, and the slides below wait 0.4s, so they start as the fade
		// nears its end.
		iTween.ValueTo(loadingLabel.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "onupdate", "UpdateTextAlphaValue"));
		// Each element slides from wherever it currently sits horizontally to x = 0.
		iTween.ValueTo(rankPanel.gameObject, iTween.Hash("from", rankPanel.anchoredPosition.x, "to", 0f, "time", 0.5f, "onupdate", "UpdateRectX", "delay", 0.4f, "easetype", iTween.EaseType.easeInOutCubic));
		iTween.ValueTo(fbButton.gameObject, iTween.Hash("from", fbButton.anchoredPosition.x, "to", 0f, "time", 0.5f, "onupdate", "UpdateRectX", "delay", 0.4f, "easetype", iTween.EaseType.easeInOutCubic));
	}

	private void FillCellInfo(GameObject cell, Dictionary<string, object> info){
		Text[] texts = cell.GetComponentsInChildren<Text>();

		foreach (Text txt in texts) {
			if(txt.gameObject.name == "Name"){
				txt.text = Convert.ToString(info["name"]) + " " + Convert.ToString(info["surname"]);
			}else if(txt.gameObject.name == "Score"){
				txt.text = Convert.ToString(info["score"]);
			}
		}
	}

	private void HideCell(GameObject cell){
		// GetComponentsInChildren includes the cell's own Graphic, so the whole cell, background
		// included, is made invisible.
		Graphic[] graphics = cell.GetComponentsInChildren<Graphic> ();
		foreach (Graphic elem in graphics) {
			elem.enabled = false;
		}
	}
}
