/*
 * Zone trigger on the dune slope. On entry by the car collider it attaches a "CarSand" effect to
 * the car and reports StayEnter to the DuneManager. While the car stays, it sets the car's
 * DunesDrag from its heading and distance. On exit it clears that drag, removes the effect and
 * reports StayExit. Colliders carrying CaptureInput are ignored, and only the first car of CarMain
 * reports to the manager.
 */
using UnityEngine;

public class DuneStayTrigger : MonoBehaviour
{
    [HideInInspector]
    public DuneManager dm;
    public float dunesPowerDot;
    public float dunesPowerDist;
    public Transform dunesGravityDir;
    public float DunesDrag = 100f;
    public float dunesGravityPower = 10f;
    public float dunesPowerRange = 200f;
    public GameObject Effect;

    private void Start()
    {
        if (dunesGravityDir == null)
        {
            dunesGravityDir = transform;
        }
    }

    public void OnTriggerEnter(Collider collision)
    {
        // Only a collider named "carcolider", in any letter case, is handled on entry; exit and
        // stay do not check the name.
        if (!collision.name.ToLower().Equals("carcolider"))
        {
            return;
        }

        CarControl cc = utiles.GetComponetInParent<CarControl>(collision.transform);
        CaptureInput ci = collision.GetComponent<CaptureInput>();

        // Spawn Effect
        if (cc != null && (ci == null) && Effect != null)
        {
            GameObject go = (GameObject) Instantiate(Effect);
            go.name = "CarSand";
            go.transform.parent = cc.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }

        if ((dm != null) && dm.carMain && (ci == null) && (dm.carMain.Cars[0] == cc))
        {
            dm.StayEnter();
        }
    }

    public void OnTriggerExit(Collider collision)
    {
        CarControl cc = utiles.GetComponetInParent<CarControl>(collision.transform);
        CaptureInput ci = collision.GetComponent<CaptureInput>();

        if (cc != null && (ci == null))
        {
            cc.DunesDrag = 0f;
			
			// Destroy CarSand
			Transform temp = utiles.findChildByName<Transform>(cc.transform, "CarSand");
			if((temp != null))
			{
				Destroy(temp.gameObject);
			}
        }

        if ((dm != null) && dm.carMain && (ci == null) && (dm.carMain.Cars[0] == cc))
        {
            dm.StayExit();
        }
    }

    public void OnTriggerStay(Collider collision)
    {
        CarControl cc = utiles.GetComponetInParent<CarControl>(collision.transform);
        if ((cc != null) && collision.GetComponent<CaptureInput>() == null)
        {
            DuneClimb dc = cc.gameObject.GetComponent<DuneClimb>();

            dunesPowerDist = Vector3.Distance(cc.transform.position, dunesGravityDir.position);
            dunesPowerDot = Vector3.Dot(cc.rigidbody.velocity.normalized, dunesGravityDir.up);
            if (dc == null)
            {
                // Drag grows as the car heads against dunesGravityDir's up axis and as it nears
                // that point. Heading straight against it (dot -1) at 50 units with range 200
                // gives 1 × 100 × 0.75 = 75; heading along it, or being beyond 200 units, gives 0.
                cc.DunesDrag = Mathf.Max(0f, -dunesPowerDot) * DunesDrag * Mathf.Max(0f, (dunesPowerRange - dunesPowerDist) / dunesPowerRange);
            }
            else
            {
                // A DuneClimb on the car supplies its own drag strength and range in place of this
                // trigger's.
                cc.DunesDrag = Mathf.Max(0f, -dunesPowerDot) * dc.DunesDrag * Mathf.Max(0f, (dc.dunesPowerRange - dunesPowerDist) / dc.dunesPowerRange);
            }
        }
    }
}
