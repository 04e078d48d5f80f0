/*
 * Resets the label to white, then, fadeTime seconds later, tweens it with EaseOut toward fadeColor
 * over fadeSpeed seconds; calling StartFade again restarts the delay.
 */
using UnityEngine;

public class UILabelFade : MonoBehaviour {
	
	public Color fadeColor;
	public float fadeTime = 3;
	public float fadeSpeed = 1;
	
	public void StartFade()
	{
		var tween = gameObject.GetComponent<TweenColor>();
		
		if (tween)
			DestroyImmediate(tween);
		
		gameObject.GetComponent<UILabel>().color = Color.white;
		CancelInvoke("_StartFade");
		Invoke("_StartFade",fadeTime);
	}
	
	private void _StartFade()
	{
		var tween = TweenColor.Begin(gameObject, fadeSpeed, fadeColor);
		tween.method = UITweener.Method.EaseOut;
	}
	
}
