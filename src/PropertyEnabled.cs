/*
 * Serializable record pairing a property name with a boolean enabled value and an integer id.
 */
using UnityEngine;

[System.Serializable]
public class PropertyEnabled {
	public string pName;
	public bool enabledValue;
	public int id;
}
