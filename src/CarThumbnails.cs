/*
 * Keeps a reference to a selection grid. Its selection handler does nothing.
 */
using UnityEngine;

public class CarThumbnails : MonoBehaviour
{
    public UIGridSelected grid;

    // Use this for initialization
    void Start()
    {

    }

    void OnSelectItem(GameObject car)
    {
        
    }
}
