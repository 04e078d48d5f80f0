/*
 * Opens the achievement rules view on click unless an object with that name already exists.
 */
using UnityEngine;

public class OpenAchievementTip : MonoBehaviour
{
	private void OnClick()
	{
	    if(GameObject.Find("Achievmentrules")==null) 
	   	CreatePrefabCommand.Do( new string[]{"Achievmentrules"}, AddToPoolProperty.AddType.ReplaceLast,  "MainMenuView");
	}
}
