using UnityEngine;

/// <summary>
/// The vanish trick: each toggle hides the car's renderers (or shows them again) and tells the
/// car's animator ("vanish").
/// </summary>
public class CarVanish : MonoBehaviour
{
    internal Animator anim;
    internal bool vanished;

    void Awake()
    {
        anim = GetComponentInChildren<Animator>();
    }

    public void Toggle()
    {
        vanished = !vanished;
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = !vanished;
        }
        if (anim != null)
        {
            anim.SetBool("vanish", vanished);
        }
    }
}
