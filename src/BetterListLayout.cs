/*
 * Swaps BetterList grid settings when the screen aspect changes. OnLayoutChanged finds the preset
 * whose aspect approximately equals the given value and copies its row count, cell size and UI
 * scale onto the sibling BetterList.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BetterList))]
[RequireComponent(typeof(UILayout))]
public class BetterListLayout : MonoBehaviour 
{
	[Serializable]
	public class BetterLayout
	{
		public float aspect;
		public int rowsCount;
		public Vector2 cellSize;
		public Vector2 uiScale;
	}
	
	public List<BetterLayout> betterLayout;
	
	// Use this for initialization
	void Start () 
	{
	}

	public void OnLayoutChanged(float aspect) 
	{
		Debug.Log("OnLayoutChanged : aspect = " + aspect);
		// An approximate match tolerates float rounding, and if no preset matches, the list keeps
		// its current settings.
		BetterLayout layout = betterLayout.Find((BetterLayout x) => { return Mathf.Approximately(x.aspect, aspect); });
		if(layout != null) 
		{
			BetterList list = gameObject.GetComponent<BetterList>();
			list.rowsCount = layout.rowsCount;
			list.cellSize = layout.cellSize;
			list.uiScale = layout.uiScale;
		}
	}	
}
