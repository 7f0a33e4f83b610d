/*
 * Counts a seconds label down and ends the game through ScoreManager at zero. Once
 * AddRemainingTimeToScore is called, it instead spends one second per frame on a 20-point bonus.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

	public int remainingSeconds = 90;
	public AudioClip bonusClip;

	private float lastUpdateTime;

	private bool addRemainingTimeToScore;

	// Use this for initialization
	void Start () {
		lastUpdateTime = Time.time;
		FormatTime ();
	}
	
	// Update is called once per frame
	void Update () {
		if (addRemainingTimeToScore) {
			// One second per frame: 30 seconds left become 600 points over 30 frames, then
			// SaveScoreAndTerminate runs.
			remainingSeconds--;
			lastUpdateTime = Time.time;
			FormatTime ();
			FindObjectOfType<ScoreManager>().UpdateScore(20);
			AudioSource.PlayClipAtPoint(bonusClip, transform.position);
			if(remainingSeconds == 0){
				FindObjectOfType<ScoreManager>().SaveScoreAndTerminate();
			}
		} else {
			if (Time.time - lastUpdateTime > 1) {
				remainingSeconds--;
				lastUpdateTime = Time.time;
				FormatTime ();
			}
			
			if (remainingSeconds == 0) {
				FindObjectOfType<ScoreManager>().FinishGame(false);
			}
		}
	}

	private void FormatTime(){
		Text label = GetComponent<Text> ();
		int minutes = remainingSeconds / 60;
		int secs = remainingSeconds % 60;
		// For example, 75 shows 1:15 and 5 shows 0:05.
		label.text = minutes.ToString ("D1") + ":" + secs.ToString ("D2");
	}

	public void AddRemainingTimeToScore(){
		addRemainingTimeToScore = true;
	}
}
