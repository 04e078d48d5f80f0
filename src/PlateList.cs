/*
 * Scene component holding a plain array of plate records that can be edited in the Inspector.
 */
using UnityEngine;

public class PlateList : MonoBehaviour {
	public PlateData[] plates;
}
