// Stands in for the DontGoThroughThings script (keeps fast rigidbodies from passing through thin colliders)
// that car prefabs carry and that CreateCarAction and InstantiateAI remove from replayed and AI cars. There is
// no physics simulation here, so the component has no work to do.
using UnityEngine;

public class DontGoThroughThings : MonoBehaviour { }
