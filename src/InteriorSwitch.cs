using UnityEngine;

/// <summary>
/// On the camera rig: switches between the chase views (CameraControl), the dash view with the
/// car's interior shown, and the path look (the look-at camera aimed from the car at a path or
/// the ball). "ResetCamera" goes back to the chase view for a new round.
/// </summary>
public class InteriorSwitch : MonoBehaviour
{
	CameraControl control;

	CameraControl Control {
		get {
			if (control == null)
				control = GetComponent<CameraControl>();
			return control;
		}
	}

	void showInterior (bool show) {
		GameSession session = GameSession.instance;
		CarInterior interior = session != null && session.PlayerCar != null ? session.PlayerCar.GetComponent<CarInterior>() : null;
		if (interior != null)
			interior.ShowInterior(show);
	}

	void lookAt (bool on) {
		GameSession session = GameSession.instance;
		if (session != null && session.camLookAt != null)
			session.camLookAt.enabled = on;
		if (Control != null)
			Control.enabled = !on;
	}

	public void SwitchToDefaultCam () {
		lookAt(false);
		if (Control != null && Control.m_currCamera == 2)
			Control.m_currCamera = 0;
		showInterior(false);
	}

	public void SwitchToDashCam () {
		lookAt(false);
		if (Control != null)
			Control.m_currCamera = 2;
		showInterior(true);
	}

	/// <summary>The look-at camera takes over (path scores, the football).</summary>
	public void SwitchToPathLook () {
		showInterior(false);
		lookAt(true);
	}

	/// <summary>Same as SwitchToPathLook, the source being reset to the player's car.</summary>
	public void SwitchToPathLook2 () {
		GameSession session = GameSession.instance;
		if (session != null && session.camLookAt != null && session.PlayerCar != null)
			session.camLookAt.pos = session.PlayerCar.transform;
		SwitchToPathLook();
	}

	public void ResetCamera () {
		SwitchToDefaultCam();
		if (Control != null)
			Control.Reset();
	}
}
