/*
 * Every interval seconds, walks NetworkRigidbody.all, skips null and inactive cars and the car
 * this object sits under, and writes the closest car's name and rounded distance to the label, or
 * clears the label when no car is left.
 */
using UnityEngine;

/// <summary>
/// The police car's scanner: shows the nearest other car's name and distance on its label,
/// refreshed every interval seconds.
/// </summary>
public class PoliceScannerGUI : MonoBehaviour
{
    public UILabel label;
    public float interval = 0.5f;

    NetworkRigidbody own;
    float elapsed;

    void Start()
    {
        // Found by looking up the parents, so the scanner never reports its own car.
        own = utiles.GetComponetInParent<NetworkRigidbody>(transform);
        if (label == null)
        {
            label = GetComponentInChildren<UILabel>();
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < interval || label == null)
        {
            return;
        }
        // Reset to zero rather than reduced, so leftover time is dropped.
        elapsed = 0;

        NetworkRigidbody nearest = null;
        float best = float.MaxValue;
        for (int i = 0; i < NetworkRigidbody.all.Count; i++)
        {
            NetworkRigidbody car = NetworkRigidbody.all[i];
            if (car == null || car == own || !car.gameObject.activeInHierarchy)
            {
                continue;
            }
            float d = Vector3.Distance(car.transform.position, transform.position);
            if (d < best)
            {
                best = d;
                nearest = car;
            }
        }
        label.text = nearest == null ? string.Empty : nearest.name + " " + Mathf.RoundToInt(best) + "m";
    }
}
