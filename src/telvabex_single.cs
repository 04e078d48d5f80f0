using UnityEngine;

/// <summary>
/// Empty behaviour with no logic.
/// </summary>
public class telvabex_single : MonoBehaviour 
{
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{

	}

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
    }
}
