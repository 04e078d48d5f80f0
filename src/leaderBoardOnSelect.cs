/*
 * Receives item select and unselect messages and takes no action on either.
 */
using UnityEngine;

public class leaderBoardOnSelect : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}



    void OnSelectItem()
    {
       

    }
    void OnUnSelectItem()
    {
      

    }

};
