using UnityEngine;

/// <summary>
/// Cone streak popups in time trial: the first cone of a round taken by the player is "first
/// blood" (unless another car got one first: firstBlood), and 2, 3, 4 and 5+ cones in a row
/// without another car taking one show their streak.
/// </summary>
public class ConeSpreeManager : MonoBehaviour
{
    public TimedObject spreeGui;
    /// <summary>Picture names for first blood and streaks of 2, 3, 4 and 5 or more.</summary>
    public string[] spreeTextures = { "firstblood", "conespree2", "conespree3", "conespree4", "conespree5" };

    /// <summary>True once someone has taken a cone this round.</summary>
    internal bool firstBlood;

    public void ProcessSpree(int count)
    {
        TimedObject gui = spreeGui;
        if (gui == null && GameSession.instance != null)
        {
            gui = GameSession.instance.styleGui;
        }

        string texture = null;
        if (count == 1 && !firstBlood)
        {
            texture = spreeTextures[0];
        }
        else if (count >= 2)
        {
            texture = spreeTextures[Mathf.Min(count, spreeTextures.Length) - 1];
        }
        firstBlood = true;

        if (texture != null && gui != null)
        {
            gui.Set("x" + count, texture, false, false);
        }
    }
}
