/*
 * Tracks the level's score against a target and runs the level's start and end. StartGame starts
 * the spawner, coin spawner, timer and soundtrack. Reaching the target through UpdateScore ends
 * the game as a win, which makes the timer add its remaining time. A loss saves the result at
 * once. Saving stores the win flag, the level and the score, then closes the gate.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {

	public int levelNum;
	public int scoreToAchieve;
	private int score;
	private bool gameFinished;
	private bool hasWon;

	void Start () {
	  // Adding zero only draws the first "score/target" text.
	  UpdateScore(0);
	}
	
	public void StartGame()
	{
		FindObjectOfType<Spawner>().SpawnNext();
		FindObjectOfType<CoinSpawner>().enabled = true;
		FindObjectOfType<Timer>().enabled = true;
		GameObject.FindGameObjectWithTag("Soundtrack").GetComponent<AudioSource>().Play();
	}

	public void FinishGame(bool win)
	{
		gameFinished = true;
		FindObjectOfType<Spawner>().StopSpawning();
		Destroy(FindObjectOfType<CoinSpawner>().gameObject);
		GameObject.FindGameObjectWithTag("Soundtrack").GetComponent<AudioSource>().Stop();
		if(win)
		{
			hasWon = true;
			FindObjectOfType<Timer>().AddRemainingTimeToScore();
		}
		else
		{
			hasWon = false;
			SaveScoreAndTerminate();
		}
	}

	public void SaveScoreAndTerminate()
	{
		FindObjectOfType<Timer>().enabled = false;
	    PlayerPrefsManager.SaveValue("actual_level_win",hasWon);
		PlayerPrefsManager.SaveValue("actual_level",levelNum);
		// The key carries the level number, so each level keeps its own saved score.
		PlayerPrefsManager.SaveValue("actual_score_level_"+levelNum,score);
		
		FindObjectOfType<Gate>().CloseGate();
	}

	public void UpdateScore(int scoreToAdd)
	{
		score += scoreToAdd;
		Text scoreText = GetComponent<UnityEngine.UI.Text>();
		scoreText.text = string.Empty+score+"/"+scoreToAchieve;
		// gameFinished stops later points from calling FinishGame a second time.
		if(!gameFinished && score >= scoreToAchieve)
		{
			FinishGame(true);
		}
	}
}
