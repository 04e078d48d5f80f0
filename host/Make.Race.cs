// Helpers for the race scenes: placing an object at a point.
using UnityEngine;

public static partial class Make
{
    public static GameObject At3(this GameObject go, Vector3 position)
    {
        go.transform.position = position;
        return go;
    }
}
