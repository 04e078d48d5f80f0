using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A line for the AI cars to drive along: the positions of this object's children, in order.
/// </summary>
public class RacingLine : MonoBehaviour
{
    internal List<Vector3> points = new List<Vector3>();

    void Awake()
    {
        Refresh();
    }

    public void Refresh()
    {
        points.Clear();
        foreach (Transform child in transform)
        {
            points.Add(child.position);
        }
    }

    /// <summary>Index of the point nearest to pos.</summary>
    public int Nearest(Vector3 pos)
    {
        int best = 0;
        for (int i = 1; i < points.Count; i++)
        {
            if ((points[i] - pos).sqrMagnitude < (points[best] - pos).sqrMagnitude)
            {
                best = i;
            }
        }
        return best;
    }
}
