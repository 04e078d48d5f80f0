using UnityEngine;

public class LoadLevelWithDifficulty : MonoBehaviour
{
	public string levelToLoad;		//references the level
	public string difficulty;		//holds the specific difficulty for level
	
	/// <summary>
	/// Turns itself off at start; loadLevelWithDifficulty has an empty body.
	/// </summary>
	void Start ()
	{
		//we don't use anything in this script yet, so lets disable it
		Debug.LogError("prepare to delete. should i keep this ");
		this.enabled = false;
	}
	
	public void loadLevelWithDifficulty(string diff)
	{
		
	}
}
