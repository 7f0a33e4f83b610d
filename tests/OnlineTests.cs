/*
 * Runs a ScoreServer on a free loopback port for each test and checks what the game sends to it
 * and shows from it: the rankings, sharing after sign-in, a cancelled sign-in, sending only a new
 * best, and the partner page's bonus. Service calls the server directly, to set up users and
 * scores or to read the leaderboard.
 */
using System;
using UnityEngine;
using Xunit;

// Each test starts the score service on a free loopback port and points the game at it.
public class OnlineTests : GameTest {
	/// <summary>
	/// The signed-in user that the sign-in reads from the FB_USER environment variable.
	/// </summary>
	private const string Ann = "{\"id\":\"7\",\"first_name\":\"Ann\",\"last_name\":\"Lee\",\"email\":\"ann@example.com\"}";
	/// <summary>
	/// Field initialisers run before the base constructor, so the server exists before GameTest
	/// points WSUrl at a dead port; the constructor body then points it at this server.
	/// </summary>
	private readonly ScoreServer server = new ScoreServer(FreePort());

	public OnlineTests() {
		// Serve is started but not awaited, so it keeps answering while the test runs.
		_ = server.Serve();
		PlayerPrefsManager.WSUrl = server.Url;
	}

	private string Service(string query) {
		return new WWW(server.Url + "?" + query).text;
	}

	[Fact]
	public void RankingsListTheServiceBestFirstOrItsErrorText() {
		Service("method=saveUser&fb_id=1&name=Bo&surname=Ek&email=");
		Service("method=sendScore&fb_id=1&score=300");
		Service("method=saveUser&fb_id=2&name=Cy&surname=Oz&email=");
		// Scores go in lower first, so the order shown is the service's ranking and not the order
		// in which they were added.
		Service("method=sendScore&fb_id=2&score=900");
		string shown = Play("click Rankings", "wait 1", "show");
		Assert.Contains("RankPanel/Row1/Name: Cy Oz\nCanvas/RankPanel/Row1/Score: 900\nCanvas/RankPanel/Row2/Name: Bo Ek\nCanvas/RankPanel/Row2/Score: 300\n", shown);
		Assert.DoesNotContain("Row3", shown);
		Assert.DoesNotContain("Loading", shown);
		Assert.Equal(0f, ((RectTransform)Find<RankingManager>().rankPanel).anchoredPosition.x);

		// No one listens on the new port, so the request fails and the error text is shown.
		PlayerPrefsManager.WSUrl = "http://127.0.0.1:" + FreePort() + "/ws.php";
		Assert.Contains("Canvas/Loading: Error loading rankings!\\nRetry later..", Play("click GoRankings", "wait 1", "show"));
	}

	[Fact]
	public void SharingSignsInSavesTheUserPostsTheScoreAndSendsTheTotal() {
		PlayerPrefsManager.SaveValue("actual_level_win", true);
		PlayerPrefsManager.SaveValue("actual_level", 1);
		PlayerPrefsManager.SaveValue("actual_score_level_1", 1200);
		Environment.SetEnvironmentVariable("FB_USER", Ann);
		try {
			Host.Load("Results");
			Assert.Contains("my score is: 1200", Play("wait 0.1", "click Share", "wait 0.1"));
		} finally {
			// Cleared even when an assertion fails, so later tests find no user and sign-in is
			// cancelled.
			Environment.SetEnvironmentVariable("FB_USER", null);
		}
		Assert.Contains("{\"name\":\"Ann\",\"surname\":\"Lee\",\"score\":1200}", Service("method=getLeaderboard"));
		Host.Load("LevelSelection");
		Assert.Contains("Canvas/FbUser: Ann Lee", Play("wait 0.1", "show"));
	}

	[Fact]
	public void ACancelledSignInSendsNothing() {
		Host.Load("LevelSelection");
		Assert.Contains("User cancelled login", Play("wait 0.1", "click Facebook"));
		Assert.False(PlayerPrefsManager.GetBool("is_logged"));
		// An empty content list proves that no user or score was saved.
		Assert.Equal("{\"code\":200,\"content\":[]}", Service("method=getLeaderboard"));
	}

	[Fact]
	public void ResultsSendANewBestOnly() {
		Service("method=saveUser&fb_id=7&name=Ann&surname=Lee&email=");
		PlayerPrefsManager.SaveValue("fbUserID", "7");
		PlayerPrefsManager.SaveValue("actual_level", 1);
		PlayerPrefsManager.SaveValue("actual_score_level_1", 1200);
		Host.Load("Results");
		Assert.Contains("WS SendScore response: 200", Play("wait 0.1"));
		Assert.Contains("\"score\":1200", Service("method=getLeaderboard"));

		// The service's score is set back to 0, and the local score of 500 stays below the saved
		// best of 1200.
		Service("method=sendScore&fb_id=7&score=0");
		PlayerPrefsManager.SaveValue("actual_score_level_1", 500);
		Host.Load("Results");
		Play("wait 0.1");
		// The service still holds 0, so no score was sent, and the local best stays at 1200.
		Assert.Contains("\"score\":0", Service("method=getLeaderboard"));
		Assert.Equal(1200, PlayerPrefsManager.GetInt("score_level_1"));
	}

	[Fact]
	public void ThePartnerPageAddsTwentyPointsAndSendsTheTotal() {
		Service("method=saveUser&fb_id=7&name=Ann&surname=Lee&email=");
		PlayerPrefsManager.SaveValue("fbUserID", "7");
		PlayerPrefsManager.SaveValue("score_level_1", 1000);
		// Going to the partner page adds 20 points: 1000 becomes 1020, both saved and sent.
		Assert.Contains("Open URL: http://registration.example/Registrazione.aspx", Play("click MyTORRALIO", "click Go", "wait 0.1"));
		Assert.Contains("\"score\":1020", Service("method=getLeaderboard"));
		Assert.Equal(1020, PlayerPrefsManager.GetTotalPoints());
	}
}
