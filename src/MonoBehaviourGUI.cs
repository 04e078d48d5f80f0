using UnityEngine;

/// <summary>
/// Base of the billing manager (GoogleInAppManager). It adds nothing to MonoBehaviour: the
/// manager only needs to be a component.
/// </summary>
public class MonoBehaviourGUI : MonoBehaviour
{
}
