/*
 * Asset type for the plate catalogue; PlateInformations loads it from Resources as platesList.
 */
using UnityEngine;

public class PlateListData : ScriptableObject {
	public PlateData[] plates;
}
