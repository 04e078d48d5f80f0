/*
 * Draws a star rating by switching child textures between lit and unlit images.
 */
using UnityEngine;

public class StarsHandler : MonoBehaviour
{
	UITextureDynamic[] stars;
	[HideInInspector]public int starsCount;
	public bool interactable;

	// Use this for initialization
	void Start ()
	{
		
				
	}

	void OnEnable ()
	{
		stars = transform.GetComponentsInChildren<UITextureDynamic> ();
		SetStars (0);
	}

	/// <summary>
	/// Message-driven input is ignored unless interactable; int.Parse throws on non-numeric text.
	/// </summary>
	void SetStars (string c)
	{
		if (!interactable)
			return;
		SetStars (int.Parse (c));
	}

	public void SetStars (int c)
	{
		if (stars == null || stars.Length == 0) {
			stars = transform.GetComponentsInChildren<UITextureDynamic> ();
		}
		starsCount = c;
		int i = 0;
		// With five stars and c = 3, three are lit and two unlit; a larger c lights every star,
		// while starsCount keeps c unclamped.
		for (; i<c; i++) {
			if (i == stars.Length)
				break;
			stars [i].File = "rating";
		}
		for (; i<stars.Length; i++) {
			stars [i].File = "rating_off";
		}
	}

	
}
