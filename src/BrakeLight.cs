/*
 * Swaps one material slot on the car body each frame: brakeMaterials[1] while brake or handbrake
 * input is positive, otherwise brakeMaterials[0].
 */
using UnityEngine;

public class BrakeLight : MonoBehaviour 
{
	public GameObject carBody;
	public Material[] brakeMaterials;
	public int brakeMaterialIndex;
	
	private CarControl car;

	void Start () 
	{
		car = GetComponent("CarControl") as CarControl;
	}
	
	void Update () 
	{
		if (carBody == null) return;

		if (car.brakeInput > 0 || car.handbrakeInput > 0)
		{
			Material[] materialArray = carBody.renderer.materials;
			materialArray [brakeMaterialIndex] = brakeMaterials[1];
			// Renderer.materials returns a copy, so the edited array must be assigned back.
			carBody.renderer.materials = materialArray;
		}
		
		else
		{
			Material[] materialArray = carBody.renderer.materials;
			materialArray[brakeMaterialIndex] = brakeMaterials[0];
			carBody.renderer.materials = materialArray;
		}
	}
}
