using UnityEngine;

/// <summary>
/// For each entry, shows obj only while the stored preference under key equals val exactly.
/// </summary>
public class ActivateFromPlayerPref : MonoBehaviour {
	
	[System.Serializable]
	public class Activator
	{
		public string		key;
		public string		val;
		public GameObject	obj;
	}
	
	public	Activator[]		activators;
	
	void Start () {
		DoActivate();
	}
	
	void	DoActivate()
	{
		foreach (Activator a in activators) {
			string realVal = PlayerPrefsWrapper.GetString(a.key);
			if (realVal==a.val) {
				// A missing obj throws here, unlike in OnDisable, which checks for null.
				a.obj.SetActiveRecursively(true);
			} else {
				a.obj.SetActiveRecursively(false);
			}
		}
	}
	
	void	OnEnable()
	{
		DoActivate();
	}
	
	void	OnDisable()
	{
		// Every target is hidden whenever this component is disabled.
		foreach (Activator a in activators) {
			if (a!=null && a.obj!=null)
				a.obj.SetActiveRecursively(false);
		}
	}
}
