using UnityEngine;

/// <summary>
/// An on-screen stick: dragging moves thumb up to radius from its centre, and position gives the
/// offset as -1..1 on each axis; letting go centres it.
/// </summary>
public class UIJoystick : MonoBehaviour
{
	public Transform thumb;
	public float radius = 100f;

	public Vector2 position;

	private Vector2 offset;

	void OnPress(bool pressed)
	{
		if (!pressed)
			set(Vector2.zero);
	}

	void OnDrag(Vector2 delta)
	{
		set(offset + delta);
	}

	void OnDisable()
	{
		set(Vector2.zero);
	}

	void set(Vector2 o)
	{
		offset = o.magnitude > radius ? o.normalized * radius : o;
		position = radius > 0 ? offset / radius : Vector2.zero;
		if (thumb != null)
			thumb.localPosition = new Vector3(offset.x, offset.y, thumb.localPosition.z);
	}
}
