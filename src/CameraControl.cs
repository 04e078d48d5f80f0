using UnityEngine;

/// <summary>
/// The chase camera rig. It follows Target from the offset of the current view, m_currCamera:
/// 0 behind, 1 far behind, 2 dash (inside the car), 3 high, 4 drift (DriftCam swings it). "Next"
/// steps to the following view, which is kept in the "CameraView" pref.
/// </summary>
public class CameraControl : MonoBehaviour
{
	public Transform Target;
	public int m_currCamera;
	public Vector3[] offsets = {
		new Vector3(0, 2f, -6f),
		new Vector3(0, 3f, -9f),
		new Vector3(0, 1.1f, 0.2f),
		new Vector3(0, 8f, -12f),
		new Vector3(0, 1.8f, -5f) };
	public float followSpeed = 8f;

	void Start () {
		m_currCamera = Mathf.Clamp(PlayerPrefsWrapper.GetInt("CameraView", 0), 0, offsets.Length - 1);
	}

	public void Next () {
		m_currCamera = (m_currCamera + 1) % offsets.Length;
		PlayerPrefsWrapper.SetInt("CameraView", m_currCamera);
		UpdateTarget();
	}

	/// <summary>
	/// Goes straight to the view's place, without the smoothing (after a new target or view).
	/// </summary>
	public void UpdateTarget () {
		if (Target == null)
		{
			return;
		}
		transform.position = Target.TransformPoint(offsets[m_currCamera]);
		aim(1f);
	}

	public void Reset () {
		m_currCamera = 0;
		UpdateTarget();
	}

	void LateUpdate () {
		if (Target == null)
		{
			return;
		}
		float k = m_currCamera == 2 ? 1f : Mathf.Clamp01(followSpeed * Time.deltaTime);
		transform.position = Vector3.Lerp(transform.position, Target.TransformPoint(offsets[m_currCamera]), k);
		aim(k);
	}

	void aim (float k) {
		// The dash view looks where the car looks; the others look at the car.
		Quaternion wanted = m_currCamera == 2 || Target.position == transform.position
			? Target.rotation
			: Quaternion.LookRotation(Target.position + Vector3.up - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, wanted, k);
	}
}
