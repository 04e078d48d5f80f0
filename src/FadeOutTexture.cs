/*
 * Tweens the colour of target, or of this object when target is unset, toward fadeColor with
 * fadeSpeed as the duration. It then deactivates this object when the tween reports it is done.
 */
using UnityEngine;


public class FadeOutTexture : MonoBehaviour {
	public GameObject target;
	public Color fadeColor = Color.white;
	public float fadeSpeed = 1.0f;
	public void StartFading(){
		
		TweenColor.Begin(target == null ? gameObject : target, fadeSpeed, fadeColor).method = UITweener.Method.EaseOut;
		TweenColor.Begin(target == null ? gameObject : target, fadeSpeed, fadeColor).callWhenFinished= "OnFadeOutDone";
		TweenColor.Begin(target == null ? gameObject : target, fadeSpeed, fadeColor).eventReceiver= gameObject;
	}

	public void OnFadeOutDone()
	{
		gameObject.SetActive(false);
	}
}
