/*
 * Marks initialUnlockedPath as unlocked for this menu object. Then, for each path button that
 * PlayerProgress reports unlocked, it blanks the text of its "LockLabel" child, sets its hover and
 * press scales, and enables its UIButtonMessageParam.
 */
using UnityEngine;

public class LoadLevelPath : MonoBehaviour
{
	public GameObject[] paths;
	
	public string initialUnlockedPath = "Curve";
	
	void Start ()
	{
		// Keys join the object name, the path name and " Path_Status". For example, an object
		// "Desert" gives "Desert_Curve Path_Status", the same key checkPlayerProgress builds from
		// paths[i].name.
		string playerPrefKey = this.gameObject.name + "_" + initialUnlockedPath + " Path_Status";
		PlayerProgress.UnlockLevel(playerPrefKey);
		
		checkPlayerProgress();
	}
	
	public void checkPlayerProgress()
	{
		for (int i = 0; i < paths.Length; i++)
		{ 
			string playerPrefKey = this.name + "_" + paths[i].name + " Path_Status";

			if (PlayerProgress.IsUnlocked(playerPrefKey))
			{
				Debug.Log ("unlockpath: " + playerPrefKey);
				foreach (Transform childTransform in paths[i].transform)
				{
					if (childTransform.name == "LockLabel")
					{
						UILabel label = childTransform.GetComponent<UILabel>();
						label.text = string.Empty;
						break;
					}
				}
				
				UIButtonScale buttonScale = paths[i].GetComponent<UIButtonScale>();
				buttonScale.hover = new Vector3(1.1f, 1.1f, 1.1f);
				buttonScale.pressed = new Vector3(1.05f, 1.05f, 1.05f);

				
				UIButtonMessageParam btnMessage = paths[i].GetComponent<UIButtonMessageParam>();
				if (btnMessage)
				{
					btnMessage.enabled = true;	
				}
			}
		}
	}
}
