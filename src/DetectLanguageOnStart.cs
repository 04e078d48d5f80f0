/*
 * Its Start method has an empty body, so it does nothing at run time.
 */
using UnityEngine;

public class DetectLanguageOnStart : MonoBehaviour
{
    public void Start() { }
}
