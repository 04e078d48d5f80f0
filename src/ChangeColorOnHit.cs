/*
 * Colours the object green and turns it red while it overlaps a collider on the wall layer. Each
 * enter and exit is reported to a WallTapper on this object or a parent.
 */
using UnityEngine;

public class ChangeColorOnHit : MonoBehaviour
{
    private WallTapper wallTapper;

    void Awake()
    {
        // If no WallTapper is found, the colour changes still happen but no hit is reported.
        wallTapper = GetComponentInParent<WallTapper>();
    }

	// Use this for initialization
	void Start()
    {
        renderer.material.color = Color.green;
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void OnTriggerEnter(Collider collider)
    {
        // Colliders on any other layer leave the colour and the hit registration unchanged.
        if (collider.gameObject.layer != LayerMask.NameToLayer("wall"))
            return;

        renderer.material.color = Color.red;

        if (wallTapper)
            wallTapper.RegisterHit(this);
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer != LayerMask.NameToLayer("wall"))
            return;

        renderer.material.color = Color.green;

        if (wallTapper)
            wallTapper.UnRegisterHit(this);
    }
}
