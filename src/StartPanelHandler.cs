/*
 * Slides the start panel in from 1400 to 0 over 0.5s, holds 0.8s, slides it out to -1400, then
 * starts the game through ScoreManager and destroys the panel.
 */
using UnityEngine;

public class StartPanelHandler : MonoBehaviour {

	public void ShowStartPanel(){
		iTween.ValueTo (this.gameObject, iTween.Hash("from", 1400f, "to", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic, "onupdate", "UpdateRect", "oncomplete", "HidePanel"));
	}

	public void HidePanel(){
		iTween.ValueTo (this.gameObject, iTween.Hash("from", 0f, "to", -1400f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutCubic, "delay", 0.8f, "onupdate", "UpdateRect", "oncomplete", "DestroySelf"));
	}

	public void DestroySelf(){
		FindObjectOfType<ScoreManager> ().StartGame ();
		Destroy (this.gameObject);
	}
}
