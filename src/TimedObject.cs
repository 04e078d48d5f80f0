/*
 * Shows a label and a dynamic texture for onScreenTime seconds after each Set, then hides itself
 * and clears both. Set also plays looping audio when the label value changes, can queue the
 * animation for whole-number values, and calls GameSession.LaserOnPlayer.
 */
using UnityEngine;
using System.Collections;

public class TimedObject : MonoBehaviour {
	
	public UILabel label;
	public UITextureDynamic texture;
	public float onScreenTime = 2.0f;
	LookAtTarget[] laserLookAtTarget;
	GameObject MAIN;
	GameSession session;
	// Use this for initialization
	void Start () {
		
		label = GetComponentInChildren<UILabel>();
		texture = GetComponentInChildren<UITextureDynamic>();
		MAIN=GameObject.Find("MAIN");
		session=GameSession.instance;
		

	}
	
	public void StopEffects()
	{
		if (audio.isPlaying)
		{
			audio.Stop();
			audio.loop = false;
		}
	}

	string oldLValue;
	float lastChangePlayTime;
	private IEnumerator stopAudio()
	{
		// Audio stops once two clip lengths pass without a label change, because each change
		// refreshes lastChangePlayTime; a 0.5 s clip stops 1 s after the last change.
		while ((Time.realtimeSinceStartup - lastChangePlayTime) < audio.clip.length * 2)
		{
			yield return null;
		}
		
		audio.Stop();
	}

	public void Set(string lVal, string tVal, bool playShot = false, bool playAnim = false)
	{
		
		gameObject.SetActive(true);
		
		if (oldLValue != lVal)
		{
			if (!audio.isPlaying)
			{
				audio.loop = true;
				audio.Play();
				StartCoroutine(stopAudio());
			}
			
			lastChangePlayTime = Time.realtimeSinceStartup;
		}
		
		oldLValue = lVal;
		
		if (playAnim && !animation.isPlaying)
		{
			// lVal must parse as a float whenever playAnim is set; "3" queues the animation, "2.5"
			// does not.
			float numberCheck = float.Parse(lVal);
			
			if (numberCheck % 1 == 0)
			{
				animation.Play(AnimationPlayMode.Queue);
			}
		}
		
		else if (!playAnim && animation.isPlaying)
		{
			animation.Stop();
		}
		
		SetLabel(lVal);
		SetTexture(tVal);
		
		// Every Set restarts the display countdown, even when nothing changed.
		elapsedTime = onScreenTime;
		session.LaserOnPlayer();
				
	}
	
	public void SetLabel(string value)
	{
		if (label.text == value)
		{
			return;
		}
		
		label.text = value;
		label.gameObject.SetActive(true);
	}

	public void SetTexture(string value)
	{	
		if (string.IsNullOrEmpty(value) || texture.File == value)
		{
			return;
		}
		
		texture.File = value;
		texture.gameObject.SetActive(true);
	}

	internal float elapsedTime; 
	void Update()
	{
		elapsedTime -= Time.deltaTime;

		if (elapsedTime <= 0)
		{
			gameObject.SetActive(false);
			label.text = string.Empty;
			texture.File = string.Empty;
		}
	}
}
