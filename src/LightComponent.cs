/*
 * Adds a temporary light at the explosion that fades linearly to zero over the exploder's explode
 * duration.
 */
using UnityEngine;
using System.Collections;

public class LightComponent : ExploderComponent {
	
	public Light lightning;
	public float radius;
	
	IEnumerator lightUp(Exploder exploder) {
		Light light = (Light) Instantiate(lightning, transform.position, transform.rotation);
		light.transform.parent = transform;
		
		light.range = radius;
		
		float startIntencity = light.intensity;
		float startTime = Time.time;
		
		// With a 2 second duration, 1 second in gives a lerp factor of 0.5, so the light is at
		// half its starting intensity.
		while (exploder.explodeDuration > Time.time - startTime) {
			light.intensity = Mathf.Lerp(startIntencity, 0, (Time.time - startTime) / exploder.explodeDuration);
			yield return new WaitForEndOfFrame();
		}
		
		Destroy(light);
		
		yield return null;
	}

	public override void onExplosionStarted(Exploder exploder) {
		// A radius of zero or near zero means "not set", so the light takes the exploder's own
		// radius.
		if (radius < 0.0001f) {
			radius = exploder.radius;
		}
		
		StartCoroutine("lightUp", exploder);
	}
}
