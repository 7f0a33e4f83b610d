/*
 * Changes the alpha of this object's Image or Text, and can fade the Image out and then remove the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteAlphaValueUpdater : MonoBehaviour {

	public void UpdateValue(float alpha)
	{
		Image _image = GetComponent<Image>();
		Color _color = _image.color;
		_color.a = alpha;
		_image.color = _color;
	}

	public void UpdateTextAlphaValue(float alpha)
	{
		Text _text = GetComponent<Text>();
		Color _color = _text.color;
		_color.a = alpha;
		_text.color = _color;
	}
	
	public void ReverseFlash()
	{
		// iTween calls UpdateValue by name with values from 1 down to 0 over 0.3 seconds, then
		// calls DestroySelf.
		iTween.ValueTo(gameObject, iTween.Hash("from",1f,"to",0f,"time",0.3f,
		"easetype",iTween.EaseType.easeInQuad,"onupdate","UpdateValue","oncomplete","DestroySelf"));
	}

	private void DestroySelf()
	{
		Destroy(gameObject);
	}
}
