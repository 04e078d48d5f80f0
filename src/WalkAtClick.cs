/*
 * Click-to-move for a NavMeshAgent character. Start ensures an agent exists and picks walk, run
 * and idle clip names. A left click raycasts from the main camera. Unless the hit collider has a
 * component named in excludeObjectsHasComponent, the click moves pointObject to the hit point and
 * sends the agent there. Within reachDist of pointObject, the character idles and the agent stops
 * driving the transform until the next click. The walk clip's playback speed follows the agent's
 * horizontal speed.
 */
using UnityEngine;

public class WalkAtClick : MonoBehaviour {
	
	public GameObject pointObject = null;
	public GameObject locomotionObject = null;
	
	public float reachDist;
	public float rayLength;
	
	public string[] excludeObjectsHasComponent;
	
	private NavMeshAgent agent = null;
	private Animation anim_ = null;
	private string locoState_ = "Locomotion_Stand";
	
	private Vector3 linkStart_;
	private Vector3 linkEnd_;
	private Quaternion linkRot_;
	
	private string walkAnim;
	private string runAnim;
	private string idleAnim;
	
	//------ Use this for initialization
	void Start () {
		
		// Save components
		agent = gameObject.GetComponent<NavMeshAgent>();
		if(agent==null){
			agent = gameObject.AddComponent<NavMeshAgent>();
		}
			
		// Setting
		agent.autoTraverseOffMeshLink = false; // false ! This is Important part.
		agent.enabled = true;
		agent.updateRotation = true;
		agent.updatePosition = true;

		// Reset Animation
		AnimationSetup();
	}
	
	// Update is called once per frame
	
	void Update () {
		
		// If the mouse left-clicked
		
		if (Input.GetMouseButtonDown(0))
		{
			Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

			// Perform the RayCast With RayLength
			if (Physics.Raycast(mouseRay, out hit, rayLength))
			{
				bool bMove = true;
				foreach(string exStr in excludeObjectsHasComponent){
					// GetComponent(string) matches by type name; any single match blocks the move.
					if(hit.collider.GetComponent(exStr)){
						bMove = false;
						break;
					}
				}
				if(bMove){
					// pointObject must be assigned. It is the destination marker and also the
					// target of the per-frame reach check.
					pointObject.transform.position = hit.point;
					agent.updateRotation = true;
					agent.updatePosition = true;
					agent.SetDestination(pointObject.transform.position);
				}
			}
		}
		// This check runs every frame, so while the character stands near the marker the idle
		// crossfade and Stop repeat each frame.
		if ((gameObject.transform.position - pointObject.transform.position).magnitude < reachDist) {
			
			if(anim_ && idleAnim!=string.Empty)
				anim_.CrossFade(idleAnim,0.1f,PlayMode.StopAll);

			if(agent!=null){
				agent.Stop();
				// With updates off, the agent no longer moves or turns the transform; the click
				// branch switches them back on.
				agent.updateRotation = false;
				agent.updatePosition = false;
			}
		}

		if(anim_ != null){
			UpdateLocomotin();
		}
	} // end Update()


	/// <summary>
	/// The two states differ only in when they switch, and both call UpdateAnimationBlend, so
	/// locoState_ just records whether the character is beyond reachDist.
	/// </summary>
	void UpdateLocomotin()
	{

		if( anim_==null )
			return;
		float dist = (gameObject.transform.position - pointObject.transform.position).magnitude;

		switch (locoState_)
		{
		case "Locomotion_Stand":
			UpdateAnimationBlend();
			
			if (dist > reachDist) locoState_ = "Locomotion_Move";
			break;
		case "Locomotion_Move":
			UpdateAnimationBlend();
			
			if (dist <= reachDist) locoState_ = "Locomotion_Stand";
			break;
		}
	}
	
	void UpdateAnimationBlend()
	{
		if( agent==null ){
			Debug.Log("No agent found");
			return;
		}
		
		float scaleRatio = 0.3f;
		float maxSpd = 2.0f;
		float minSpd = 0.1f;
		
		// The vertical part is dropped so slopes do not speed up the walk. A horizontal speed of 2
		// gives a walk clip speed of 0.6.
		Vector3 velocity = new Vector3(agent.velocity.x, 0, agent.velocity.z);
		float spd = (velocity).magnitude;

		if(walkAnim!=string.Empty){
			
			anim_[walkAnim].speed = spd * scaleRatio;
			// Below 0.1 units per second the character is treated as stopped and crossfades to
			// idle.
			if (spd > minSpd)
				anim_.CrossFade(walkAnim);
			else if (idleAnim != string.Empty)
				anim_.CrossFade(idleAnim, 0.1f, PlayMode.StopAll);
		}
	}
	
	void OnEnable(){
	}

	void OnDisable(){
	}

	//------ Setup Animation
	void AnimationSetup(){
		if( locomotionObject==null ){
			Debug.Log("GoTo : locomation object is null" );
			return;
		}

		anim_ = locomotionObject.GetComponent<Animation>();
		if (anim_ == null)
		{
			Debug.Log("GoTo : no animation found : try to fix locomation object");
			return;
		}
		
		// parser animation name.
		if (anim_["walk"] != null)
		{
			walkAnim = "walk";
		} else if (anim_["Walk"] != null)
		{

			walkAnim = "Walk";
		} else{
			walkAnim = string.Empty;
		}
		
		if (anim_["run"] != null)
		{
			runAnim = "run";
		}else if (anim_["Run"] != null)
		{
			runAnim = "Run";
		} else{
			runAnim = string.Empty;
		}
		
		if (anim_["idle"] != null)
		{
			idleAnim = "idle";
		}else if (anim_["Idle"] != null)
		{
			idleAnim = "Idle";
		} else{
			idleAnim = string.Empty;
		}
		
		// wlak animation setting
		if(walkAnim!=string.Empty){
			// The walk clip goes on layer 1, and SyncLayer(1) keeps the clips on that layer in
			// step.
			anim_[walkAnim].layer = 1;
		}
		
		// sync aim layer.
		anim_.SyncLayer(1);
		
		if(idleAnim!=string.Empty)
			anim_.CrossFade(idleAnim, 0.1f, PlayMode.StopAll);
	}
}
