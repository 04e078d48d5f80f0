using UnityEngine;

/// <summary>
/// Makes its label pulse (its scale swings by amplitude, speed times a second) while enabled; the
/// scale goes back when it is disabled.
/// </summary>
public class UILabelAnimated : MonoBehaviour
{
	public float amplitude = 0.1f;
	public float speed = 4f;

	private Vector3 baseScale;
	private float startTime;

	void OnEnable()
	{
		baseScale = transform.localScale;
		startTime = Time.time;
	}

	void Update()
	{
		transform.localScale = baseScale * (1f + amplitude * Mathf.Sin((Time.time - startTime) * speed));
	}

	void OnDisable()
	{
		transform.localScale = baseScale;
	}
}
