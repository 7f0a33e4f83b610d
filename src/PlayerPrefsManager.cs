/*
 * Wraps PreviewLabs.PlayerPrefs in static save and get overloads, so any script can use them
 * without holding a reference. One instance persists across scene loads and flushes the store when
 * the app pauses or quits.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour {

	public static string WSUrl = "http://scores.example/ws.php";

	private static PlayerPrefsManager instance;

	/// <summary>
	/// The first instance to wake is kept and marked to survive scene loads. Any later copy, such
	/// as one created when this scene is loaded again, destroys itself.
	/// </summary>
	void Awake(){
		if (instance == null) {
			instance = this;
            DontDestroyOnLoad(gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	void OnApplicationPause(){
		Debug.Log ("flush prefs");
		// Values given to SaveValue go only to PreviewLabs.PlayerPrefs, and Flush is called here
		// so they are written out on pause and on quit.
		PreviewLabs.PlayerPrefs.Flush ();
	}

	void OnApplicationQuit(){
		Debug.Log ("flush prefs");
		PreviewLabs.PlayerPrefs.Flush ();
	}

	//SAVE
	public static void SaveValue(string key, string value){
	    PreviewLabs.PlayerPrefs.SetString (key, value);
	}

	public static void SaveValue(string key, int value){
	    PreviewLabs.PlayerPrefs.SetInt (key, value);
	}

	public static void SaveValue(string key, float value){
	    PreviewLabs.PlayerPrefs.SetFloat (key, value);
	}

	public static void SaveValue(string key, bool value){
	    PreviewLabs.PlayerPrefs.SetBool (key, value);
	}


	//GET
	public static string GetString(string key){
	    return PreviewLabs.PlayerPrefs.GetString (key);
	}

	public static int GetInt(string key){
	    return PreviewLabs.PlayerPrefs.GetInt (key);
	}

	public static float GetFloat(string key){
        return PreviewLabs.PlayerPrefs.GetFloat (key);
	}

	public static bool GetBool(string key){
        return PreviewLabs.PlayerPrefs.GetBool(key);
	}

	/// <summary>
	/// Sums the best scores of levels 1 to 9 and adds 20 when "used_mygnv" is set. For example,
	/// 1000 and 1500 on the first two levels with the flag set gives 2520.
	/// </summary>
	public static int GetTotalPoints(){
		int total = 0;
		
		for(int i=1; i<=9; i++){
			int score = GetInt("score_level_" + i) ;
			total += score;
		}	

		if(GetBool("used_mygnv")){
			total += 20;
		}
		
		return total;
	}


}
