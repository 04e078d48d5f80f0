/*
 * Arrow button that steps the selection of a UIGridSelected through its SortedChilds. Right and
 * Left move one place and wrap when loopNext is set; Top and Bottom move one place without
 * wrapping. When the step cannot change the selection, the grid itself is moved by boarderShift
 * instead. For car entries, a stored lock status decides whether the DrawFocuseArea focus is
 * disabled or enabled. This check runs in Start for the current selection and on each Right or
 * Left step, and IsSelectedCarLocked exposes the same test.
 */
using UnityEngine;

public class scrollerNextButton : MonoBehaviour {
	
	public enum NextType : int {Left, Right, Bottom, Top}
	public NextType type;
	
	/// <summary>
	/// Distance the grid is moved at an end: subtracted from x for Right, added to x for Left,
	/// subtracted from y for Top, added to y for Bottom.
	/// </summary>
	public float boarderShift;
	public bool loopNext;
	
	public UIGridSelected grid;
	
	private Vector3 temp;
	[SerializeField]GameObject oldSelected;
	
	/// <summary>
	/// Found with FindObjectOfType the first time it is needed and then reused; if the scene has
	/// none, the focus calls are skipped.
	/// </summary>
	DrawFocuseArea focusArea;
	// Use this for initialization
	void Start () {
		// With nothing selected, Start logs and returns, leaving the focus state as it was.
		if(grid.Selected == null)
		{
			Debug.LogError("no selected object in : "+ transform.root.gameObject.name);
			return;
			
		}

        #region remove the focus selection

        CarInformations ci = grid.Selected.GetComponent<CarInformations>();
        if (ci != null)
        {
            string carStatus = ci.carName + "_locked_status";
            // A missing key reads as "true", so a car with no stored status counts as locked; any
            // other stored value counts as unlocked.
            string carLockedStatus = PlayerPrefsWrapper.GetString(carStatus, "true");

            if (focusArea == null)
                focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;

            if (carLockedStatus.Equals("true") && focusArea != null)
            {
                focusArea.DisableFocus();
            }
            else if (focusArea != null)
            {
                focusArea.EnableFocus();
            }

        }

        #endregion
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
    public void OnClick()
    {
        if (grid)
        {
			// Captured before the loop, so after grid.Selected changes, later iterations still
			// compare against the old selection and at most one step is taken per click if it
			// appears once in SortedChilds. A selection absent from SortedChilds does nothing.
			GameObject selected = grid.Selected;
			
			//destroy delivery man 
			InstantiateCars.Instance.RemoveDeliveryMan(selected);
			
			GameObject parentGo = grid.nodesParent;
			
			if (parentGo == null)
			parentGo = grid.gameObject;
			
			int count = grid.SortedChilds.Count;
			
			for (int i = 0; i < count; i++)
			{
				if (grid.SortedChilds[i].gameObject == selected)
				{
					
					if (type == NextType.Right)
					{
						// With count 5: i 2 gives 3, and i 4 gives 4 (the same item), which leads
						// to the grid shift below, unless loopNext sends it to 0.
						int index = Mathf.Min(i + 1, count - 1);
						if (i == count - 1 && loopNext)
							index = 0;
						
						GameObject go = grid.SortedChilds[index].gameObject;

                        #region set the selection focused on every item
                        CarInformations ci = go.GetComponent<CarInformations>();
                        if (ci != null)
                        {
                            string carStatus = ci.carName + "_locked_status";
                            string carLockedStatus = PlayerPrefsWrapper.GetString(carStatus, "true");

                            if (focusArea == null)
                                focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;

                            if (carLockedStatus.Equals("true") && focusArea != null)
                            {
                                focusArea.DisableFocus();
                            }
                            else if (focusArea != null)
                            {
                                focusArea.EnableFocus();
                            }

                        }
                        #endregion
							
						// Index equal to i means the target is already selected, so the grid is
						// moved instead of the selection.
						if (go != grid.Selected)
							grid.Selected = go;
						else
						{
							temp = grid.transform.position;
							temp.x -= boarderShift;
							grid.transform.position = temp;
						}
							
						
					}
					else if (type == NextType.Left)
					{
						// With count 5: i 3 gives 2, and i 0 stays 0, unless loopNext sends it to
						// 4.
						int index = Mathf.Max(i - 1,  0);
						if (i == 0 && loopNext)
							index = count - 1;
						
						GameObject go = grid.SortedChilds[index].gameObject;

                        #region set the selection focused on every item
                        CarInformations ci = go.GetComponent<CarInformations>();
                        if (ci != null)
                        {
                            string carStatus = ci.carName + "_locked_status";
                            string carLockedStatus = PlayerPrefsWrapper.GetString(carStatus, "true");

                            if (focusArea == null)
                                focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;

                            if (carLockedStatus.Equals("true") && focusArea != null)
                            {
                                focusArea.DisableFocus();
                            }
                            else if (focusArea != null)
                            {
                                focusArea.EnableFocus();
                            }

                        }
                        #endregion
							
						if (go != grid.Selected)
							grid.Selected = go;
						else
						{
							temp = grid.transform.position;
							temp.x += boarderShift;
							grid.transform.position = temp;
						}
					}
					else if (type == NextType.Top)
					{
						// Top moves to the next list position and Bottom to the previous one, with
						// no wrapping and no lock or focus check.
						int index = Mathf.Min(i + 1, count - 1);
						
						GameObject go = grid.SortedChilds[index].gameObject;
						if (go != grid.Selected)
							grid.Selected = go;
						else
						{
							temp = grid.transform.position;
							temp.y -= boarderShift;
							grid.transform.position = temp;
						}
							
						
					}
					else if (type == NextType.Bottom)
					{
						int index = Mathf.Max(i - 1,  0);
						
						GameObject go = grid.SortedChilds[index].gameObject;
						if (go != grid.Selected)
							grid.Selected = go;
						else
						{
							temp = grid.transform.position;
							temp.y += boarderShift;
							grid.transform.position = temp;
						}
					}
				}
			}
        }
    }


    /// <summary>
    /// Applies the same rule as the focus checks: a missing status means locked, and an entry
    /// without CarInformations reports unlocked.
    /// </summary>
    public bool IsSelectedCarLocked()
    {
        CarInformations ci = grid.Selected.GetComponent<CarInformations>();
        if (ci != null)
        {
            string carStatus = ci.carName + "_locked_status";
            string carLockedStatus = PlayerPrefsWrapper.GetString(carStatus, "true");
            if (carLockedStatus.Equals("true"))
            {
                return true;
            }

        }
        return false;
    }
}
