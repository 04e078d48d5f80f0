/*
 * Keeps a trail of flame child transforms that shrink over time. FireItUp pushes each child's
 * position and scale one slot back and puts a fresh full-size flame at the front, while Update
 * shrinks them toward zero. CreateInstance clones the most recently awoken flame, or loads the
 * "CarFlames" resource when none exists yet.
 */
using UnityEngine;

public class BackedSkinnedFlame : MonoBehaviour {
	public float life = 1;
	static private BackedSkinnedFlame flameInstance;
	public Transform[] children;
	public float scale = 0.35f;
	static string resFile = "CarFlames";

	public static BackedSkinnedFlame CreateInstance()
	{
		GameObject go = null;
		if(flameInstance) {
			go = Instantiate(flameInstance.gameObject) as GameObject;
		} else {
			go = Instantiate( Resources.Load(resFile)) as GameObject;
		}
		return go.GetComponent<BackedSkinnedFlame>();
	}

	void Awake()
	{
		flameInstance = this;
	}
	
	void Start () {
		foreach(Transform t in children)
			t.localScale = Vector3.zero;
	}
	
	void Reset()
	{
		children = GetComponentsInChildren<Transform>();
	}
	
	void Update () {
		foreach(Transform t in children) {
			if(t.localScale.magnitude > 0) {
				// With scale 0.35 a new flame's scale magnitude is about 0.61, and with life 1 it
				// shrinks by one unit per second, so it vanishes in about 0.61 s.
				t.localScale = Vector3.MoveTowards(t.localScale, Vector3.zero, Time.deltaTime/life);
			} else {
				// Children are ordered newest first and each starts at the same size, so once one
				// has reached zero every later one has too.
				break;
			}
		}
	}
	
	public void FireItUp(Vector3 position)
	{
		//	shuffle
		for(int i=(children.Length-1); i>0; --i) {
			children[i].position = children[i-1].position;
			children[i].localScale = children[i-1].localScale;
		}
		//	new position into first
		children[0].position = position;
		children[0].localScale = Vector3.one * scale;
		//	if next cap is small, move it to position of last bigger
		Vector3 pos = position;
		foreach(Transform t in children) {
			if(t.localScale.magnitude > 0) {
				pos = t.position;
			} else {
				t.position = pos;
			}
		}
	}
}
