/*
 * Animates a two-leaf gate. Seven seconds after start it slides the leaves apart and then shows
 * the start panel. Closing slides them back to their recorded x, then either loads the Results
 * scene or reloads the current scene for a retry.
 */
using UnityEngine;

public class Gate : MonoBehaviour 
{
	public AudioClip gateOpenEffect;
	public AudioClip gateCloseEffect;
	public GameObject gateLeft;
	public GameObject gateRight;

	private float initialLeftPos;
	private float initialRightPos;

	void Start()
	{
		// World x positions are recorded once so closing returns the leaves exactly there.
		initialLeftPos = gateLeft.transform.position.x;
		initialRightPos = gateRight.transform.position.x;

		Invoke("OpenGate", 7);
	}

	public void OpenGate()
	{
		AudioSource.PlayClipAtPoint(gateOpenEffect, transform.position);

		// Only the left tween carries oncomplete, aimed at this object, so each open or close
		// triggers its completion method once; both tweens last 3 s.
		iTween.MoveTo(gateLeft, iTween.Hash("x", -14f, "time", 3f, "easetype", iTween.EaseType.easeInCubic, "oncomplete", "OpenGateComplete", "oncompletetarget", gameObject));
		iTween.MoveTo(gateRight, iTween.Hash("x", 14f, "time", 3f, "easetype", iTween.EaseType.easeInCubic));
	}

	public void CloseGate()
	{
		AudioSource.PlayClipAtPoint(gateCloseEffect, transform.position);

		iTween.MoveTo(gateLeft, iTween.Hash("x", initialLeftPos, "time", 3f, "easetype", iTween.EaseType.easeInCubic, "oncomplete", "CloseGateComplete", "oncompletetarget", gameObject));
		iTween.MoveTo(gateRight, iTween.Hash("x", initialRightPos, "time", 3f, "easetype", iTween.EaseType.easeInCubic));
	}
	
	public void CloseGateAndRetry()
	{
		AudioSource.PlayClipAtPoint(gateCloseEffect, transform.position);
		
		iTween.MoveTo(gateLeft, iTween.Hash("x", initialLeftPos, "time", 3f, "easetype", iTween.EaseType.easeInCubic, "oncomplete", "CloseGateAndRetryComplete", "oncompletetarget", gameObject));
		iTween.MoveTo(gateRight, iTween.Hash("x", initialRightPos, "time", 3f, "easetype", iTween.EaseType.easeInCubic));
	}

	private void OpenGateComplete()
	{
		FindObjectOfType<StartPanelHandler>().ShowStartPanel();
	}

	private void CloseGateComplete()
	{
		Application.LoadLevel("Results");
	}
	
	private void CloseGateAndRetryComplete()
	{
		// Reloading the active scene restarts the level from scratch.
		Application.LoadLevel(Application.loadedLevelName);
	}
}
