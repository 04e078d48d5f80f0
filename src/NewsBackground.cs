/*
 * Routes touches on a news panel to its UILabelNews: presses are forwarded directly, and swipes go
 * on as a scaled velocity only if the finger went down on this object. Gesture handlers are
 * attached in OnEnable and removed in OnDisable. They do nothing while a DirectorGarage instance
 * exists, and each accepted touch pauses camera rotation for 0.2 s.
 */
using UnityEngine;

public class NewsBackground : MonoBehaviour {
	
	public UILabelNews newsLabel;
	
	bool	mouseDown = false;
	void	Awake()
	{

		if(newsLabel == null)newsLabel = FindObjectOfType(typeof(UILabelNews)) as UILabelNews;
	}
	
	void OnPress(bool isPressed)
	{
		if(newsLabel)	newsLabel.OnPress(isPressed);
	}
	void OnEnable()
	{
		FingerGestures.OnFingerSwipe += FingerGestures_OnFingerSwip;	
		FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
		FingerGestures.OnFingerDragMove += FingerGestures_OnFingerDragMove;
	}
	
	void OnDisable()
	{
		FingerGestures.OnFingerSwipe -= FingerGestures_OnFingerSwip;	
		FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
		FingerGestures.OnFingerDragMove -= FingerGestures_OnFingerDragMove;
	}
	
	void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if(DirectorGarage.instance != null)
		{
			return;
		}
		
		// A touch counts only if UICamera reports this object as hovered or selected; the flag
		// then gates the swipe and drag handlers.
		if( gameObject != UICamera.hoveredObject && gameObject != UICamera.selectedObject  )
		{
			mouseDown = false;
		}
		else
		{
			mouseDown = true;
		}
		
		if(mouseDown)
		{
			CameraRotate.instance.DisableRotating = 0.2f;
		}
	}
	
	void FingerGestures_OnFingerSwip(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
	{
		if(DirectorGarage.instance != null)
		{
			return;
		}
		
		if(!mouseDown)
		{
			return;
		}
		
		// Left swipes become negative and speed is divided by 100, so a left swipe at 500 is sent
		// as -5.
		if(direction == FingerGestures.SwipeDirection.Left)
		{
			velocity = -velocity;
		}
		
		if(newsLabel)	newsLabel.OnSwipe(velocity/100);
		
		CameraRotate.instance.DisableRotating = 0.2f;
	}
	
	void FingerGestures_OnFingerDragMove(int fingerIndex, Vector2 startPos, Vector2 delta)
	{
		if(DirectorGarage.instance != null)
		{
			return;
		}
		
		if(!mouseDown)
		{
			return;
		}
		
		CameraRotate.instance.DisableRotating = 0.2f;
	}
}
