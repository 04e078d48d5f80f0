/*
 * Logs an error and disables itself as soon as Start runs; Go only logs the same message.
 */
using UnityEngine;

public class Telvabex_goButton : MonoBehaviour {

    public UIRadioButton difficultyButton;
    public GameObject loadingLabel;

    void Start()
    {
        Debug.LogError("===================================== prepare to delete. should i keep this ");
        enabled = false;
    }
	void Go()
    {
        Debug.LogError("===================================== prepare to delete. should i keep this ");
    }
    /// <summary>
    /// Only the first character changes, so "drift mode" becomes "Drift mode"; null or empty input
    /// gives an empty string.
    /// </summary>
    public string UppercaseFirst(string s)
    {
        // Check for empty string.
        if (string.IsNullOrEmpty(s))
            return string.Empty;
        // Return char and concat substring.
        char[] a = s.ToCharArray();
        a[0] = char.ToUpper(a[0]);
        return new string(a);
    }
}
