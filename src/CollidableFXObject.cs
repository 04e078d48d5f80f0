/*
 * Handles a collectible trigger. Its first Start looks up the Android vibrator service and spawns
 * one throwaway copy of the effect at the origin; static flags make both happen once across all
 * instances. On trigger entry it spawns the collision effect here. When the entering collider's
 * grandparent carries a NetworkRigidbody that is local and not AI, it sends "HitBulb" to the
 * object named "MAIN".
 */
using UnityEngine;

public class CollidableFXObject : MonoBehaviour {

	public GameObject CollisionEffect;
	public float EffectLifeTime = 1;
	public bool VibrateOnCollision = true;

    private static AndroidJavaObject Vibrator = null;
    private static bool VibratorInited;
    private static bool dummyCreated;

    private GameObject MAIN;
	
	// Use this for initialization
	void Start ()
	{
		MAIN = GameObject.Find("MAIN");
		
        if (!VibratorInited)
        {
            // Create local object Android's vibration
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            Vibrator = activity.Call<AndroidJavaObject>("getSystemService", "vibrator");
            VibratorInited = true;
        }
        if (!dummyCreated)
        {
            GameObject effect = Instantiate(CollisionEffect) as GameObject;
            effect.transform.position = Vector3.zero;
            effect.transform.rotation = Quaternion.identity;
            Destroy(effect, EffectLifeTime);
            dummyCreated = true;
        }
    }
    private void Dummy()
    {
        Handheld.Vibrate();
    }

    private static void Vibrate(long time)
    {
    }
	
	void OnTriggerEnter(Collider other)
	{
		// Get CollisionEffect here
		if(CollisionEffect != null)
		{
			 GameObject go = Instantiate(CollisionEffect) as GameObject;
             go.transform.position = transform.position;
             go.transform.rotation = transform.rotation;
             Destroy(go, EffectLifeTime);
		}

        // The object destroys itself only when the other collider has a grandparent; these early
        // returns leave it in place.
        if (other.transform.parent == null)
        {
            return;
        }

        Transform parentTransform = other.transform.parent.parent;

        if (parentTransform == null)
        {
            return;
        }

        // Get NetworkRigidbody
        NetworkRigidbody nr = parentTransform.GetComponent<NetworkRigidbody>();
		if(nr != null && nr.IsMine && !nr.IsAI)
		{
			//Vibrate
			if(VibrateOnCollision)
			{
				Vibrate(100);
			}
			
			// MAIN is looked up again here in case it did not exist when Start ran.
			if(MAIN == null)
			{
				MAIN = GameObject.Find("MAIN");
			}
			
			if(MAIN != null)
			{
				MAIN.SendMessage("HitBulb",SendMessageOptions.DontRequireReceiver);
			}
		}

		Destroy(gameObject);
	}
}
