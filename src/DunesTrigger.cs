/*
 * Single-trigger dune zone. Entry by the first car of CarMain shows the dune GUI and restarts its
 * timer, exit hides it, and while the GUI is active Update counts and displays the elapsed time.
 * While any car stays inside, its DunesDrag is set from its heading against dunesGravityDir's up
 * axis and its distance, and leaving resets it to zero.
 */
using System.Collections;
using UnityEngine;

public class DunesTrigger : MonoBehaviour
{
    public TimedObject dunesGui;
    public float timer;
    public Transform dunesGravityDir;
    public float dunesPowerDot;
    public float dunesPowerDist;
    public float DunesDrag = 100f;
    public float dunesGravityPower = 10f;
    public float dunesPowerRange = 200f;
    private CarMain carMain;

    private void Start()
    {
        carMain = FindObjectOfType(typeof (CarMain)) as CarMain;
        // The GUI starts hidden, so the timer only runs after the first car has entered.
        dunesGui.gameObject.SetActive(false);

        if (dunesGravityDir == null)
        {
            dunesGravityDir = transform;
        }
    }

    public void OnTriggerEnter(Collider collision)
    {
        CarControl cc = utiles.GetComponetInParent<CarControl>(collision.transform);

        if (carMain && (carMain.Cars[0] == cc))
        {
            timer = 0;
            StartCoroutine(setGuiActive(true));
        }
    }

    public void OnTriggerExit(Collider collision)
    {
        CarControl cc = utiles.GetComponetInParent<CarControl>(collision.transform);
        if (cc != null)
        {
            cc.DunesDrag = 0f;
        }

        if (carMain && (carMain.Cars[0] == cc))
        {
            timer = 0;
            StartCoroutine(setGuiActive(false));
        }
    }

    private IEnumerator setGuiActive(bool val)
    {
        // The GUI is switched at the end of the frame rather than inside the physics callback.
        yield return new WaitForEndOfFrame();
        dunesGui.gameObject.SetActive(val);
    }

    private void Update()
    {
        if (dunesGui.gameObject.activeSelf)
        {
            timer += Time.deltaTime;
            dunesGui.Set(timer.ToString("0.0"), "duneclimb");
        }
    }

    private void OnTriggerStay(Collider collision)
    {
        CarControl cc = utiles.GetComponetInParent<CarControl>(collision.transform);
        if (cc != null)
        {
            dunesPowerDist = Vector3.Distance(cc.transform.position, dunesGravityDir.position);
            dunesPowerDot = Vector3.Dot(cc.rigidbody.velocity.normalized, dunesGravityDir.up);
            // Heading at dot -0.5, 100 units away with range 200, gives 0.5 × 100 × 0.5 = 25.
            cc.DunesDrag = Mathf.Max(0f, -dunesPowerDot) * DunesDrag * Mathf.Max(0f, (dunesPowerRange - dunesPowerDist) / dunesPowerRange);
        }
    }
}
