/*
 * Drives Level1 through typed commands and checks the countdown, the gate, moving and landing,
 * full-row scoring with its overlay, coins, winning, losing, pausing and leaving. The tests put
 * blocks straight into the grid's matrix to set up a board, then read the score and screen from
 * the printed scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A level with Random's seed 1: the first vehicle is a Van (one column, three rows) in column 5,
// with column 5 free of obstacles.
public class LevelTests : GameTest {
	/// <summary>
	/// Set by StartLevel1, or by a test that loads the level itself.
	/// </summary>
	private TetrisGrid grid;

	private void StartLevel1() {
		// Reseeding right before the load makes the first vehicle the Van; the 12 seconds cover
		// the countdown and the opening gate.
		UnityEngine.Random.InitState(1);
		Host.Load("Level1");
		Play("wait 12");
		grid = Find<TetrisGrid>();
	}

	// Parks blocks in every cell of the row but the free columns.
	private void Park(int row, params int[] freeColumns) {
		for (int x = 0; x < grid.w; x++) {
			// A column missing from freeColumns is filled, so Park(19, -1) fills the whole row,
			// since no column is -1.
			if (System.Array.IndexOf(freeColumns, x) < 0) {
				// Writing straight into the matrix makes the cell count as taken, with no group
				// having landed there.
				grid.GetMatrix()[x, row] = (RectTransform)new GameObject("Parked").transform;
			}
		}
	}

	[Fact]
	public void ALevelOpensAndVehiclesMoveRotateAndLand() {
		Assert.Contains("Tutorial/Text: Move:\\n hold the arrows", Play("click Play", "click Level1", "wait 1", "show"));
		Assert.Equal("3", Find<CountdownHandler>().GetComponent<Image>().sprite.name);
		Assert.Equal(0f, Find<Gate>().gateLeft.transform.position.x);
		Play("wait 11");
		grid = Find<TetrisGrid>();
		// By now the gate has slid from x 0 to -14 and the countdown and start panel are gone.
		Assert.Equal(-14f, Find<Gate>().gateLeft.transform.position.x);
		Assert.Null(Find<CountdownHandler>());
		Assert.Null(Find<StartPanelHandler>());
		Assert.True(GameObject.FindWithTag("Soundtrack").GetComponent<AudioSource>().isPlaying);
		Assert.NotNull(GameObject.FindWithTag("NextGroup"));
		Group van = grid.GetCurrentGroup();
		Assert.Equal("Van(Clone)", van.name);
		RectTransform rect = (RectTransform)van.transform;
		Assert.Equal(390f, rect.anchoredPosition.x);

		Play("key LeftArrow");
		// One key press moves the Van one 78-unit column: 390 - 78 = 312.
		Assert.Equal(312f, rect.anchoredPosition.x);
		Play("send Grid ArrowRighDown", "wait 0.3", "send Grid ArrowRightUp");
		// Holding right for 0.3 s repeats the move three times: 312 + 3 × 78 = 546.
		Assert.Equal(546f, rect.anchoredPosition.x);
		Play("click Rotate");
		Assert.Equal(90f, van.transform.eulerAngles.z);
		Play("click Down", "wait 1");
		Assert.False(van.enabled);
		Assert.NotSame(van, grid.GetCurrentGroup());
		// Landing alone gives 25 points.
		Assert.Contains("Canvas/Score: 25/1000", Play("show"));
	}

	[Fact]
	public void FullRowsFlashShowTheirOverlayAndScore() {
		StartLevel1();
		Park(0, 5);
		Play("click Down", "wait 1");
		// The Van fills the one free cell, column 5, so the row is complete: 25 for landing plus
		// 100 for one row.
		Assert.Contains("Canvas/Score: 125/1000", Play("show"));
		Assert.NotNull(Find<TextOveralyAnimator>());
		Assert.Equal("Good(Clone)", Find<TextOveralyAnimator>().name);
		Play("wait 2");
		Assert.Null(Find<TextOveralyAnimator>());

		StartLevel1();
		Park(0, 5);
		Park(1, 5);
		Play("click Down", "wait 1");
		// Two full rows give 425: 25 for landing plus 400.
		Assert.Contains("Canvas/Score: 425/1000", Play("show"));
		Assert.Equal("Excellent(Clone)", Find<TextOveralyAnimator>().name);

		// The Van turned flat lands on the crate in cell (4, 11) and fills row 12 with three blocks:
		// one row, counted once.
		StartLevel1();
		// Only columns 3 to 5 are left free in row 12, for the three blocks of the flat Van.
		Park(12, 3, 4, 5);
		Play("click Rotate", "click Down", "wait 1");
		Assert.Contains("Canvas/Score: 125/1000", Play("show"));
		Assert.Equal("Good(Clone)", Find<TextOveralyAnimator>().name);
	}

	// While paused, the coin spawner goes on: the first coin vanishes untaken, the second (column 6,
	// row 9) is taken by the Van moved one column right and dropped.
	[Fact]
	public void AVehicleTakesACoinAndAnUntakenCoinVanishes() {
		StartLevel1();
		// Pausing stops the Van but not the coins, so the first coin can appear and then vanish
		// while nobody plays.
		Play("click Pause", "wait 12.5");
		Coin first = Find<Coin>();
		Assert.NotNull(first);
		Play("wait 10");
		// A destroyed Unity object compares equal to null, so the test uses == rather than
		// Assert.Null.
		Assert.True(first == null);
		Coin second = Find<Coin>();
		// x 468 is 390 + 78, one column right of the Van; y 702 is 9 × 78, row 9.
		Assert.Equal(new Vector2(468, 702), ((RectTransform)second.transform).anchoredPosition);
		Play("click Resume", "wait 1", "key RightArrow", "click Down", "wait 1");
		Assert.True(second == null);
		// 75 against the plain landing's 25: the coin is worth 50.
		Assert.Contains("Canvas/Score: 75/1000", Play("show"));

		// The Van's lowest block beside the second coin: a move right that the cell above the coin
		// blocks takes no coin.
		StartLevel1();
		RectTransform van = (RectTransform)grid.GetCurrentGroup().transform;
		// These waits bring the Van's lowest block to row 9, beside the coin.
		Play("click Pause", "wait 17.5", "click Resume", "wait 5.2");
		Assert.Equal(new Vector2(390, 702), van.anchoredPosition);
		Coin coin = Find<Coin>();
		Assert.Equal(new Vector2(468, 702), ((RectTransform)coin.transform).anchoredPosition);
		// Blocks the cell above the coin, so the Van cannot move right.
		grid.GetMatrix()[6, 10] = (RectTransform)new GameObject("Parked").transform;
		Play("key RightArrow");
		Assert.Equal(390f, van.anchoredPosition.x);
		Assert.True(coin != null);
		Assert.Contains("Canvas/Score: 0/1000", Play("show"));
	}

	// The level's score reached: each frame turns a second into 20 points, then the gate closes.
	[Fact]
	public void WinningTurnsTheTimeLeftIntoPoints() {
		StartLevel1();
		// Lowers the target so that the one full row of 125 points wins.
		Find<ScoreManager>().scoreToAchieve = 100;
		Park(0, 5);
		int secondsLeft = Find<Timer>().remainingSeconds;
		Play("click Down", "wait 4.5");
		Assert.Contains("Canvas/Timer: 0:00", Play("show"));
		string results = Play("wait 3", "show");
		Assert.Contains("BOARDING COMPLETED!", results);
		int score = int.Parse(results.Split("Score: ")[1].Split('\n')[0]);
		// A second may pass between reading the timer and the landing; with 178 seconds left the
		// score lies between 3665 and 3685.
		Assert.InRange(score, 125 + 20 * (secondsLeft - 1), 125 + 20 * secondsLeft);
	}

	[Fact]
	public void TimeRunningOutOrABlockedSpawnLoses() {
		// Loaded without reseeding; 15.5 seconds cover the 12-second opening, the 3 seconds left
		// and the end of the timer.
		Host.Load("Level1");
		Find<Timer>().remainingSeconds = 3;
		Play("wait 15.5");
		Assert.Contains("Canvas/Timer: 0:00", Play("show"));
		Assert.Contains("Title: LEVEL NOT EXCEEDED", Play("wait 3.5", "show"));

		Host.Load("Level1");
		Play("wait 1");
		grid = Find<TetrisGrid>();
		// With row 19 full, the next vehicle has no room, so no group becomes current.
		Park(19, -1);
		Play("wait 11");
		Assert.Null(grid.GetCurrentGroup());
		Assert.Contains("Title: LEVEL NOT EXCEEDED", Play("wait 4", "show"));
	}

	[Fact]
	public void PauseStopsTheLevelUntilResumeAndRetryOrExitLeaveIt() {
		StartLevel1();
		RectTransform van = (RectTransform)grid.GetCurrentGroup().transform;
		float y = van.anchoredPosition.y;
		string paused = Play("click Pause", "wait 3", "show");
		Assert.Contains("Canvas/Rotate is not interactable", paused);
		// While paused the timer stays at 3:00 and the buttons do not respond.
		Assert.Contains("Canvas/Timer: 3:00", paused);
		Assert.Equal(y, van.anchoredPosition.y);
		Assert.False(GameObject.FindWithTag("Soundtrack").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0f, ((RectTransform)Find<PauseMenu>().transform).anchoredPosition.y);

		string resumed = Play("click Resume", "wait 2", "show");
		// Two seconds after resuming the timer shows 2:58: the paused time was not counted.
		Assert.Contains("Canvas/Timer: 2:58", resumed);
		Assert.DoesNotContain("not interactable", resumed);
		Assert.True(van.anchoredPosition.y < y);
		Assert.True(GameObject.FindWithTag("Soundtrack").GetComponent<AudioSource>().isPlaying);

		ScoreManager before = Find<ScoreManager>();
		Play("click Pause", "click Retry", "wait 2");
		// Retry first closes the gate, then reloads the level, which destroys the old
		// ScoreManager.
		Assert.True(Find<Gate>().gateLeft.transform.position.x > -14f);
		Play("wait 2");
		Assert.True(before == null);
		Assert.Contains("level Level1", Play("show"));
		Assert.Contains("level LevelSelection", Play("click Pause", "click Exit", "wait 1", "show"));
	}
}
