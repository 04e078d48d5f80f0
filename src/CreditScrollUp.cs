using UnityEngine;

/// <summary>
/// On a view camera: while enabled the view moves down speed units a second, so the text under it
/// scrolls up.
/// </summary>
public class CreditScrollUp : MonoBehaviour
{
	public float speed = 20f;

	void Update()
	{
		Vector3 p = transform.localPosition;
		p.y -= speed * Time.deltaTime;
		transform.localPosition = p;
	}
}
