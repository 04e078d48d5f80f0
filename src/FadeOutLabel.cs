/*
 * Shows a hint label until a stored flag under prefKey is set. On enable it shows the target and
 * schedules doFade after fadeTime when Repeat is on. A timer or a press then stores the flag and
 * tweens the target's colour. When the tween finishes, it calls back to turn off the label
 * animation.
 */
using UnityEngine;

public class FadeOutLabel : MonoBehaviour {

	public GameObject target;
	public string prefKey = "Tut";
	public Color fadeColor = Color.white;
	public float fadeTime = 10.0f;
	public float fadeSpeed = 1.0f;
	public bool Repeat = true;
	public bool fadeOnPress = true;
	// Use this for initialization
	void OnEnable () {
		showedBefore = EncryptedPlayerPrefs.GetInt(prefKey,0);

		var colorTween = target.GetComponent<TweenColor>();
		if(colorTween)
		{
			
			utiles.SetCompnentEnable<UILabelAnimated>(target, true);
			// A colour tween left on the target from an earlier fade is removed and the local flag
			// is cleared, so the label shows again this time even though the stored flag is not
			// read again.
			DestroyImmediate(colorTween);
			showedBefore = 0;
		}

		if(showedBefore == 1)
		{
			if(target != null)
			{
				utiles.SetCompnentEnable<UILabelAnimated>(target,false);
				target.SetActive(false);
			}
			CancelInvoke("doFade");
		}
		else
		{
			if(target  != null)
			{
				target.SetActive(true);
				utiles.SetCompnentEnable<UILabelAnimated>(target, true);
			}
			if(Repeat)
			{
				Invoke("doFade",fadeTime);
			}
			else 
			{
				CancelInvoke("doFade");
			}
		
		}
	}

	void OnDisable()
	{
		// Once the label has faded, disabling this component also hides the target and drops any
		// pending timer.
		if(showedBefore== 1)
		{
			if(target  != null)
			{
				utiles.SetCompnentEnable<UILabelAnimated>(target,false);
				target.SetActive(false);
			}
			CancelInvoke("doFade");
		}
	}

	void OnPress()
	{
		if(fadeOnPress == false)
			return;
		doFade();
	}

	void doFade()
	{
		// This guard makes the fade run once, whether the timer or a press triggers it first.
		if(showedBefore == 1)
			return;
		EncryptedPlayerPrefs.SetInt(prefKey,1);
		showedBefore = 1;
		startFading();
	}

	void startFading()
	{
		
		// NGUI's Begin reuses the tween already on the target, so these calls set the easing, the
		// callback method name and its receiver on one tween.
		TweenColor.Begin(target, fadeSpeed, fadeColor).method = UITweener.Method.EaseOut;
		TweenColor.Begin(target, fadeSpeed, fadeColor).callWhenFinished= "disableAnimatedText";
		TweenColor.Begin(target, fadeSpeed, fadeColor).eventReceiver= gameObject;
		
}

	/// <summary>
	/// This is called by name from the tween's finish callback, so renaming it breaks that link.
	/// </summary>
	public void disableAnimatedText()
	{
		utiles.SetCompnentEnable<UILabelAnimated>(target,false);
	}

	private int showedBefore =0;
}
