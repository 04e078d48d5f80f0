/*
 * Leaderboard tab button. A click asks the assigned LeaderBoardView2 to switch to the table
 * matching leaderGameType, and doSelect swaps the children between their normal and "_d" sprites.
 */
using UnityEngine;
/*
 Descriptions :
 *  This script is attached to Leaderboard difficulty Button2 lines
 */
public class leaderBoardChange : MonoBehaviour {

    public enum LeaderGameType : int
    {
        DD,
        DDG,
        DDPC
    };

    public LeaderGameType leaderGameType;
    public LeaderBoardView2 leaderBoardView;

    void OnClick() 
	{
        if (leaderGameType == LeaderGameType.DD)
        {
            leaderBoardView.ChangeToDD();
        }
        else if (leaderGameType == LeaderGameType.DDG)
        {
            leaderBoardView.ChangeToDDG();
        }
        else if (leaderGameType == LeaderGameType.DDPC)
        {
            leaderBoardView.ChangeToDDPC();
        }
	}

    public void doSelect(bool selected)
    {
        foreach (Transform childTran in transform)
        {
            // A child is active when "its name ends in _d" differs from selected. When selected,
            // "bg" shows and "bg_d" hides; when not selected, the reverse. A one-character name
            // gives IndexOf -1 == Length-2, so it counts as a "_d" child.
            childTran.gameObject.SetActive(childTran.name.IndexOf("_d") == childTran.name.Length - 2 != selected);
        }
    }
};
