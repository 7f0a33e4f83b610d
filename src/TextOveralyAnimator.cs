/*
 * Plays the bonus sound, then moves the overlay from -50 to 50 over 1.2s before DestroySelf while
 * fading it in over 0.2s and out through FadeOut.
 */
using UnityEngine;

public class TextOveralyAnimator : MonoBehaviour {

	public AudioClip bonusEffect;

	// Use this for initialization
	void Start () {
		FadeIn ();
	}

	private void FadeIn(){
		AudioSource.PlayClipAtPoint(bonusEffect, transform.position);
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", -50f, "to", 50f, "time", 1.2f, "easetype", iTween.EaseType.easeInOutQuad, "onupdate", "UpdateRect", "oncomplete", "DestroySelf"));
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 0.2f, "easetype", iTween.EaseType.linear, "onupdate", "UpdateValue", "oncomplete", "FadeOut"));
	}

	private void FadeOut(){
		// The 0.8s delay makes 0.2 in, 0.8 hold and 0.2 out match the 1.2s move.
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 1f, "to", 0f, "time", 0.2f, "delay", 0.8f, "easetype", iTween.EaseType.linear, "onupdate", "UpdateValue"));
	}
}
