using UnityEngine;

/// <summary>
/// Marks the focus area of a car's number plate (the object a plate is shown on in the garage).
/// </summary>
public class FocusAreaClass : MonoBehaviour
{
}
