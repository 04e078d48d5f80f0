/*
 * On click, opens the rewards GUI over the profile page unless one already exists.
 */
using UnityEngine;

public class LoadWeeklyRewards : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void OnClick()
    {
        if (GameObject.Find("ProfileRewardsGui"))
        {
            return;
        }

        GuiManager.PushGui("ProfileRewardsGui", "ProfilePage");
    }
}
