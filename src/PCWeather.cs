/*
 * Registers itself as the static Instance on Awake and deactivates the assigned object go whenever
 * enabled.
 */
using UnityEngine;

public class PCWeather : MonoBehaviour 
{
    public GameObject go;
    public string type;
    public NoiseEffect noiseEffect;
    public bool skidMark;
    public static PCWeather Instance = null;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        go.SetActive(false);
    }
}
