using UnityEngine;

[AddComponentMenu("Visualizer Studio/Utility/Kill Timer")]
public class KillTimer : MonoBehaviour {

	private float killTimer;
	public float killDelay=10.0f;

	// Use this for initialization
	void Start () {
		// The countdown is copied at Start, so later changes to killDelay do not restart it.
		killTimer = killDelay;
	}
	
	// Update is called once per frame
	void Update () {
		killTimer-=Time.deltaTime;
		
		if(killTimer<=0.0f)
		{
			Destroy(this.gameObject);
		}
	}
}
