/*
 * Shares the player's score to the Facebook feed, logging in first when the stored is_logged flag
 * is not set. Without a login the path is Login, then a /me request, then SendUserToServer.
 * SendUserToServer stores the user's name, email and id in preferences and registers them with the
 * game's web service. On an accepted reply it sets is_logged, shares, and starts
 * SendScoreToServer. postTotalScore carries the caller's choice across this asynchronous chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using MiniJSON;

public class FBManager : MonoBehaviour
{
    /// <summary>
    /// Set by ShareOnFB and read later by ShareScore, possibly after the login callbacks finish.
    /// </summary>
    private bool postTotalScore;

    public void ShareOnFB(bool totalScore)
    {
        postTotalScore = totalScore;
        if (PlayerPrefsManager.GetBool("is_logged"))
        {
            ShareScore();
        }
        else
        {
            FB.Login("email", AuthCallback);
        }
    }

    private void ShareScore()
    {
        int score;
        if (postTotalScore)
        {
            score = PlayerPrefsManager.GetTotalPoints();
        }
        else
        {
            // The per-level key is built from the stored level number, so level 3 reads
            // actual_score_level_3.
            int level = PlayerPrefsManager.GetInt("actual_level");
            score = PlayerPrefsManager.GetInt("actual_score_level_" + level);
        }

        FB.Feed(
                string.Empty,
                "http://share.example/fb/stores.php",
                "I’ve just played Parking Guru, my score is: " + score,
                "Parking Guru",
                "Get on board and have fun! Park the vehicles in the Bluewave ferry boat, you have 3 minutes for each level. Download the app for free, for iOS and Android.",
                "http://share.example/fb/parkingguru_share.jpg",
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty
            );
    }

    private void AuthCallback(FBResult result)
    {
        if (FB.IsLoggedIn)
        {
            // The login result object is not inspected; FB.IsLoggedIn decides, and a logged-in
            // user's profile is fetched next.
            FB.API("/me", HttpMethod.GET, FbUserResponse);
        }
        else
        {
            Debug.Log("User cancelled login");
        }
    }

    private void FbUserResponse(FBResult result)
    {
        if (result.Error == null)
        {
            Dictionary<string, object> json = Json.Deserialize(result.Text) as Dictionary<string, object>;
            // The parsed profile dictionary is passed as the coroutine's single argument.
            StartCoroutine("SendUserToServer", json);
        }
        else
        {
            Debug.Log("Retrieving user info error");
        }
    }

    private IEnumerator SendUserToServer(Dictionary<string, object> jsonObj)
    {
        string firstName = System.Convert.ToString(jsonObj["first_name"]);
        string lastName = System.Convert.ToString(jsonObj["last_name"]);
        string email = string.Empty;
        // A missing email key leaves the value empty, so an empty email is stored and sent.
        if (jsonObj.ContainsKey("email"))
        {
            email = System.Convert.ToString(jsonObj["email"]);
        }
        string userID = FB.UserId;

        PlayerPrefsManager.SaveValue("fbUserFirstName", firstName);
        PlayerPrefsManager.SaveValue("fbUserLastName", lastName);
        PlayerPrefsManager.SaveValue("fbUserEmail", email);
        PlayerPrefsManager.SaveValue("fbUserID", userID);

        // First name, last name and email are URL-escaped; the Facebook id is appended as is.
        string queryString = "?method=saveUser&fb_id=" + userID + 
            "&name=" + WWW.EscapeURL(firstName) + 
            "&surname=" + WWW.EscapeURL(lastName) + 
            "&email=" + WWW.EscapeURL(email);
        string requestURL = PlayerPrefsManager.WSUrl + queryString;

        WWW www = new WWW(requestURL);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            string response = www.text;
            Dictionary<string, object> jsonResp = Json.Deserialize(response) as Dictionary<string, object>;

            int code = System.Convert.ToInt32(jsonResp["code"]);
            // Both 200 and 500 count as an accepted login here; any other code is only logged.
            if (code == 200 || code == 500)
            {
                PlayerPrefsManager.SaveValue("is_logged", true);
                ShareScore();

                // The total score is sent to the web service after every accepted login, whichever
                // score was shared.
                StartCoroutine("SendScoreToServer");
            }

            Debug.Log("WS Login response: " + code);
        }
        else
        {
            Debug.Log(www.error);
        }
    }

    private IEnumerator SendScoreToServer()
    {
        string userID = PlayerPrefsManager.GetString("fbUserID");
        int totalScore = PlayerPrefsManager.GetTotalPoints();

        string queryString = "?method=sendScore&fb_id=" + userID + "&score=" + totalScore;
        string requestURL = PlayerPrefsManager.WSUrl + queryString;

        WWW www = new WWW(requestURL);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            string response = www.text;
            Dictionary<string, object> jsonResp = Json.Deserialize(response) as Dictionary<string, object>;

            // The reply code is only logged; nothing else depends on it.
            int code = System.Convert.ToInt32(jsonResp["code"]);

            Debug.Log("WS SendScore response: " + code);
        }
        else
        {
            Debug.Log(www.error);
        }
    }
}
