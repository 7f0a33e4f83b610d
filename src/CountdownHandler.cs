/*
 * Shows countdownImages one by one on this Image, fading each in over 0.3 s, holding it 2.4 s and
 * fading it out over 0.3 s, then destroys the object after the last one.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountdownHandler : MonoBehaviour 
{
	public Sprite[] countdownImages;
	
	private int currentIndex;

	void Start()
	{
		// Starting at -1 makes the first ShowNext show index 0.
		currentIndex = -1;
		Invoke("ShowNext", 0.5f);
	}
	
	private void ShowNext()
	{
		currentIndex++;

		if(currentIndex >= countdownImages.Length)
		{
			Destroy(gameObject);
		}
		else
		{
			GetComponent<Image>().sprite = countdownImages[currentIndex];

			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "onupdate", "UpdateValue", "oncomplete", "HideCurrent"));
		}
	}
	
	private void HideCurrent()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.3f, "delay", 2.4f, "onupdate", "UpdateValue", "oncomplete", "ShowNext"));
	}
}
