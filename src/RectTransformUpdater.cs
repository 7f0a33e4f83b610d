/*
 * Sets this object's anchored position from one float per call.
 */
using UnityEngine;

public class RectTransformUpdater : MonoBehaviour {

	private void UpdateRect(float value)
	{
		RectTransform rect = GetComponent<RectTransform>();
		// Resets x to zero, while UpdateRectX keeps the current y.
		rect.anchoredPosition = new Vector2(0,value);
	}

	private void UpdateRectX(float value)
	{
		RectTransform rect = GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(value,rect.anchoredPosition.y);
	}
}
