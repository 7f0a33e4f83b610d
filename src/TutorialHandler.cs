/*
 * Shows each entry of textsToShow in turn: it slides in from -180 to 270, holds 2s and slides back
 * out. The object destroys itself after the last entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialHandler : MonoBehaviour {

	public string[] textsToShow;
	public float startDelay;

	private int currentIndex;

	// Use this for initialization
	void Start () {
		// Starting at -1 makes the first ShowNext, 0.5s later, show index 0.
		currentIndex = -1;
		Invoke ("ShowNext", 0.5f);
	}
	
	private void ShowNext () {
		currentIndex ++;
		if (currentIndex >= textsToShow.Length) {
			Destroy (this.gameObject);
		} else {

			string nextText = textsToShow[currentIndex];
			int colonIndex = nextText.IndexOf(":");
			// A line break goes after the first colon, so "Tip: rotate" shows "Tip:" above "
			// rotate".
			if(colonIndex != -1){
				nextText = nextText.Insert(colonIndex + 1, "\n");
			}

			Text label = GetComponentInChildren<Text>();
			label.text = nextText;
			iTween.ValueTo (this.gameObject, iTween.Hash ("from", -180f, "to", 270f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic, "delay", startDelay, "onupdate", "UpdateRect", "oncomplete", "HideCurrent"));
		}
	}

	private void HideCurrent(){
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 270f, "to", -180f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic, "delay", 2f, "onupdate", "UpdateRect", "oncomplete", "ShowNext"));
	}
}
