/*
 * Home menu: on start it initializes FB if needed and logs an activation event, and each public
 * handler loads one named scene.
 */
using UnityEngine;

public class HomeManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The event is logged at once if FB is already initialized, otherwise only from the Init
		// callback.
		if (!FB.IsInitialized) {
			FB.Init(() =>{
				this.SetInit();
			});
			
		} else {
			this.ActivateApp();
		}
	}

	private void SetInit() {
		this.ActivateApp();
		Debug.Log("fb initialized");
	}
	
	private void ActivateApp() {
		FB.AppEvents.LogEvent("fb_mobile_activate_app");
	}

	public void PlaySelected(){
		Application.LoadLevel ("LevelSelection");
	}

	public void ShowMyScores(){
		Application.LoadLevel ("MyScores");
	}

	public void ShowRankings(){
		Application.LoadLevel ("Rankings");
	}

	public void ShowMyTORRALIO(){
		Application.LoadLevel ("MyTORRALIO");
	}
}
