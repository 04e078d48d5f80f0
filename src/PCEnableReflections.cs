/*
 * Switches its own GameObject off whenever it becomes enabled.
 */
using UnityEngine;



public class PCEnableReflections : MonoBehaviour 
{

    void OnEnable()
    {
        this.gameObject.SetActive(false);
    }
}
