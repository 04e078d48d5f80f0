/*
 * Jitters the object's local position around where it started, following a looped path through
 * random points scaled per axis by shakeAmount.
 */
using UnityEngine;

public class Shake : MonoBehaviour 
{	
	public float shakeTime = 1.0f;
	private CatmullRomSplines shakeSpline;
	private float elapsedShakeTime = 0.0f;
	private Vector3 orginalPosition;
	private Vector3 shakeVec;
	public Vector3 shakeAmount;
	public iTween.LoopType shakeLoopType = iTween.LoopType.none;
	public Space shakeSpace;
	
	/// <summary>
	/// Twenty random points in the unit cube, plus a closing point equal to minus their sum, so all
	/// twenty-one control points add up to zero.
	/// </summary>
	void createShakeSpline()
	{
		shakeSpline = new CatmullRomSplines();
		Vector3 sum = Vector3.zero;
		for (int i = 0; i < 20; i++)
		{
			float randomVecX = Random.Range(-1.0f, 1.0f);
			float randomVecY = Random.Range(-1.0f, 1.0f);
			float randomVecZ = Random.Range(-1.0f, 1.0f);
			Vector3 randomVec = new Vector3(randomVecX, randomVecY, randomVecZ);
			sum += randomVec;
			shakeSpline.AddPoint(randomVec);
		}
		shakeSpline.AddPoint(-sum);
	}
	
	// Use this for initialization
	void Start () 
	{
		createShakeSpline();
		orginalPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The 0.1 s floor keeps the division below away from zero. The phase wraps back to 0 once
		// past shakeTime, so with shakeTime 1 an elapsed 1.02 restarts the path at x 0.
		shakeTime = Mathf.Max(shakeTime, 0.1f);
		// Move along x
		elapsedShakeTime += Time.deltaTime;
		if (elapsedShakeTime > shakeTime)
			elapsedShakeTime = 0.0f;
		float x = elapsedShakeTime/shakeTime;
		
		// Get interpolated point
		shakeSpline.GetInterpolatedPoint(x, out shakeVec);
		// Scales each axis separately; a zero component of shakeAmount turns off shaking on that
		// axis.
		shakeVec.x *= shakeAmount.x;
		shakeVec.y *= shakeAmount.y;
		shakeVec.z *= shakeAmount.z;
		
		// Assign to positon
		transform.localPosition = orginalPosition + shakeVec;
	}
}
