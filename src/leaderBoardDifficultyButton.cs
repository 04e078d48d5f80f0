/*
 * Difficulty button whose object name is the difficulty value. A click writes that name into
 * LeaderBoardView.Difficulty. Every started instance sits in a shared static list, so DoSelect can
 * refresh all highlights, each button showing selected only when the view's Difficulty equals its
 * own name.
 */
using UnityEngine;
using System.Collections.Generic;

public class leaderBoardDifficultyButton : MonoBehaviour
{

    public LeaderBoardView leaderBoardView;

    /// <summary>
    /// Entries are added in Start and removed in OnDestroy, so DoSelect reaches only buttons that
    /// have started and are not yet destroyed.
    /// </summary>
    static List<leaderBoardDifficultyButton> allInstances = new List<leaderBoardDifficultyButton>();

	// Use this for initialization

    void Start()
    {
        allInstances.Add(this);
        doSelect(leaderBoardView.Difficulty == name);
    }

    void doSelect(bool selected)
    {
        foreach (Transform childTran in transform)
        {
            childTran.gameObject.SetActive(childTran.name.IndexOf("_d") == childTran.name.Length - 2 != selected);
        }
    }

    private void updateSelect()
    {
        doSelect(leaderBoardView.Difficulty == name);
    }

    void OnClick()
    {
        // This method sets the value only; highlights change when DoSelect runs.
        leaderBoardView.Difficulty = name;
    }
		
	
	void OnDestroy()
	{
		allInstances.Remove(this);
	}
	
	
	
	static public void DoSelect()
	{
		foreach(leaderBoardDifficultyButton inst in allInstances)
		{
			inst.updateSelect();
		}
	}
}
