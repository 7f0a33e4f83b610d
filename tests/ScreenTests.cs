/*
 * Walks the screens outside the levels: Home, the sliding menu, level selection with its locks,
 * Results for a win and a loss, and My scores with the total. The last test starts the game twice
 * as separate processes sharing one working folder, and checks that the score from the first run
 * shows in the second.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest {
	[Fact]
	public void HomeLogsTheActivationAndOpensEachScreen() {
		// The short wait lets Home's start-up run, which logs the activation event.
		Assert.Contains("Facebook event: fb_mobile_activate_app", Play("wait 0.1"));
		Assert.Contains("level LevelSelection", Play("click Play", "show"));
		Host.Load("Home");
		Assert.Contains("level MyScores", Play("click MyScores", "show"));
		Host.Load("Home");
		Assert.Contains("level Rankings", Play("click Rankings", "show"));
		Host.Load("Home");
		Assert.Contains("level MyTORRALIO", Play("click MyTORRALIO", "show"));
	}

	[Fact]
	public void TheMenuSlidesInAndOutAndOpensEachScreen() {
		Play("click Play", "click HomeButton", "wait 1");
		RectTransform menu = (RectTransform)Find<MenuPanel>().transform;
		Assert.Equal(0f, menu.anchoredPosition.y);
		Play("click HideMenu", "wait 1");
		// Hidden, the menu rests at y 340; shown, at 0.
		Assert.Equal(340f, menu.anchoredPosition.y);
		Assert.Contains("level MyScores", Play("click GoScores", "show"));
		Assert.Contains("level Rankings", Play("click GoRankings", "show"));
		Assert.Contains("level LevelSelection", Play("click GoLevels", "show"));
		Assert.Contains("level Home", Play("click GoHome", "show"));
	}

	[Fact]
	public void LevelSelectionShowsScoresAndTheSignedInPlayer() {
		PlayerPrefsManager.SaveValue("score_level_1", 1200);
		PlayerPrefsManager.SaveValue("is_logged", true);
		PlayerPrefsManager.SaveValue("fbUserFirstName", "Ann");
		PlayerPrefsManager.SaveValue("fbUserLastName", "Lee");
		string shown = Play("click Play", "show");
		// Each label shows the best score over the level's target.
		Assert.Contains("Canvas/Level1/Label: 1200/1000", shown);
		Assert.Contains("Canvas/Level2/Label: 0/1500", shown);
		Assert.Contains("Canvas/FbUser: Ann Lee", shown);
		// When signed in, the sign-in button is inactive, so clicking it finds no active object.
		Assert.Contains("no active object Facebook", Play("click Facebook"));
		Assert.Contains("level Level2", Play("click Level2", "show"));
	}

	// A level opens once the one before has its score; My scores also needs the sign-in.
	[Fact]
	public void LevelsUnlockByScoreAndMyScoresBySignIn() {
		PlayerPrefsManager.SaveValue("score_level_1", 1000);
		PlayerPrefsManager.SaveValue("score_level_2", 1499);
		string levels = Play("click Play", "show");
		// 1000 reaches Level 1's target of 1000, so Level 2 opens; 1499 is below Level 2's 1500,
		// so Level 3 stays locked.
		Assert.DoesNotContain("Level2 is not interactable", levels);
		Assert.Contains("Level3 is not interactable", levels);
		// The first Image under the button of the locked Level 3 is on, and the one under Level
		// 2's is off.
		Assert.True(Find<LevelSelectionManager>().levelButtons[2].GetComponentsInChildren<Image>()[0].enabled);
		Assert.False(Find<LevelSelectionManager>().levelButtons[1].GetComponentsInChildren<Image>()[0].enabled);

		string signedOut = Play("click GoScores", "show");
		Assert.Contains("Cell2/Play2 is not interactable", signedOut);
		// Signed out, the scores of the later levels are not shown and their buttons do not
		// respond.
		Assert.DoesNotContain("Cell2/Points", signedOut);
		PlayerPrefsManager.SaveValue("is_logged", true);
		string signedIn = Play("click GoScores", "show");
		Assert.DoesNotContain("Play2 is not interactable", signedIn);
		// Signed in, Level 2 can be played from My scores, and the locked Level 3 still cannot.
		Assert.Contains("Cell3/Play3 is not interactable", signedIn);
	}

	[Fact]
	public void ResultsShowTheOutcomeSaveANewBestAndLeadOn() {
		PlayerPrefsManager.SaveValue("actual_level_win", true);
		PlayerPrefsManager.SaveValue("actual_level", 1);
		PlayerPrefsManager.SaveValue("actual_score_level_1", 1200);
		Host.Load("Results");
		string won = Play("wait 0.1", "show");
		Assert.Contains("ScorePanel/Title: BOARDING COMPLETED!", won);
		Assert.Contains("ScorePanel/Score: 1200", won);
		Assert.Contains("Retry/Title: PLAY AGAIN LEVEL 1", won);
		Assert.Contains("Next/Title: PLAY NEXT LEVEL", won);
		// Winning with 1200 and no best saved yet stores 1200 as the level's best.
		Assert.Equal(1200, PlayerPrefsManager.GetInt("score_level_1"));
		// The 2-second wait covers the change of scene.
		Assert.Contains("level Level2", Play("click Next", "wait 2", "show"));

		PlayerPrefsManager.SaveValue("actual_level_win", false);
		Host.Load("Results");
		string lost = Play("wait 0.1", "show");
		Assert.Contains("ScorePanel/Title: LEVEL NOT EXCEEDED", lost);
		// After a loss, the second button leads home instead of to the next level.
		Assert.Contains("Next/Title: HOME", lost);
		Assert.Contains("level Level1", Play("click Retry", "wait 2", "show"));
	}

	[Fact]
	public void MyScoresShowsEachLevelAndTheTotal() {
		PlayerPrefsManager.SaveValue("score_level_1", 1200);
		PlayerPrefsManager.SaveValue("score_level_2", 300);
		PlayerPrefsManager.SaveValue("is_logged", true);
		string shown = Play("click MyScores", "show");
		Assert.Contains("Cell1/Points: 1200/1000", shown);
		Assert.Contains("Cell2/Points: 300/1500", shown);
		// The total adds the levels' best scores: 1200 + 300 = 1500.
		Assert.Contains("TotalPoints: Total score: 1500", shown);
		Assert.Contains("level Level2", Play("click Play2", "show"));
		Host.Load("MyScores");
		Assert.Contains("level Rankings", Play("click RankingsButton", "show"));
	}

	// Two runs of the program: the score of the first is read back by the second.
	[Fact]
	public void ProgressIsSavedOnQuitAndReadAtTheNextStart() {
		string folder = Directory.CreateTempSubdirectory().FullName;
		// Waiting 200 seconds lets the level's time run out, so the run ends in a loss with
		// whatever score it had.
		string lost = Run(folder, "click Play", "click Level1", "wait 200", "show");
		Assert.Contains("LEVEL NOT EXCEEDED", lost);
		// The score is read from the first run's printed results and looked for in the second
		// run's My scores.
		string score = lost.Split("Score: ")[1].Split('\n')[0];
		Assert.Contains("Cell1/Points: " + score + "/1000", Run(folder, "click MyScores", "show"));
	}

	private static string Run(string folder, params string[] commands) {
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
		start.ArgumentList.Add(typeof(Program).Assembly.Location);
		// The game gets the path of its own assembly and the current score service address as
		// arguments.
		start.ArgumentList.Add(PlayerPrefsManager.WSUrl);
		// Removing FB_USER keeps a sign-in user out of the child process.
		start.Environment.Remove("FB_USER");
		using (Process game = Process.Start(start)) {
			// All commands go in at once, one per line; closing input then marks their end.
			game.StandardInput.WriteLine(string.Join("\n", commands));
			game.StandardInput.Close();
			// All output is read before waiting for exit, so a full output pipe cannot stall the
			// child process.
			string output = game.StandardOutput.ReadToEnd();
			game.WaitForExit();
			return output;
		}
	}
}
