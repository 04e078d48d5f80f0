/*
 * Leaderboard type button. A click stores lType in LeaderBoardView2.LType and forces the view's
 * grid selection onto offset. Every started instance is kept in a shared static list so DoSelect
 * can refresh them all. Each button then shows its selected sprites, and its optional typeLabel,
 * only while the view's LType equals its own lType.
 */
using UnityEngine;
using System.Collections.Generic;

public class leaderBoardDifficultyButton2 : MonoBehaviour
{
    public UILabel typeLabel;
    public GameObject offset;
    public LeaderBoardView2 leaderBoardView;
    public LeaderBoardView2.LeaderboardType lType;
    /// <summary>
    /// Filled in Start and emptied in OnDestroy, so only live, started buttons are refreshed.
    /// </summary>
    static List<leaderBoardDifficultyButton2> allInstances = new List<leaderBoardDifficultyButton2>();

    // Use this for initialization

    void Start()
    {
        allInstances.Add(this);
        doSelect(leaderBoardView.LType == lType);
    }

    void doSelect(bool selected)
    {
        foreach (Transform childTran in transform)
        {
            // Non-"_d" children show when selected and "_d" children when not; a child named "x_d"
            // is therefore visible only while deselected.
            childTran.gameObject.SetActive(childTran.name.IndexOf("_d") == childTran.name.Length - 2 != selected);
        }

        if (typeLabel)
        {
            // The type label is visible only on the selected button and hidden on the rest.
            typeLabel.gameObject.SetActive(selected);
        }
    }

    private void updateSelect()
    {
        doSelect(leaderBoardView.LType == lType);
    }

    void OnClick()
    {
        leaderBoardView.LType = lType;
        // Makes the grid select this button's offset object, so the grid moves in step with the
        // type change.
        leaderBoardView.grid.ForceSelected(offset.gameObject);
    }


    void OnDestroy()
    {
        allInstances.Remove(this);
    }



    static public void DoSelect()
    {
        foreach (leaderBoardDifficultyButton2 inst in allInstances)
        {
            inst.updateSelect();
        }
    }
}
