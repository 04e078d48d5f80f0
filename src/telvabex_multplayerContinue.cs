using UnityEngine;

/// <summary>
/// Telvabex multplayer continue.
/// </summary>
public class telvabex_multplayerContinue : MonoBehaviour {

    public UILabel serverLabel;

    // Use this for initialization
    void Start () {

        // Start only logs an error; the click and enable handlers do nothing.
        Debug.LogError("prepare for delete, should i keep this");
            
    }
void OnEnable()
{
}
void OnClick()
{
}
}
