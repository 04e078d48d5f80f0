using UnityEngine;

/// <summary>
/// A flag on a car: its waving animation loops, faster with the car's speed.
/// </summary>
public class FlagAnimation : MonoBehaviour
{
	public float speedFactor = 0.05f;

	Rigidbody car;

	void Start ()
	{
		car = GetComponentInParent<Rigidbody>();
		if (animation != null && animation.clip != null)
		{
			animation.wrapMode = WrapMode.Loop;
			animation.Play();
		}
	}

	void Update ()
	{
		if (animation == null || animation.clip == null)
			return;
		float speed = car != null ? car.velocity.magnitude : 0f;
		animation[animation.clip.name].speed = 1f + speed * speedFactor;
	}
}
