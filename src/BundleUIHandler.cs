/*
 * Builds one icon per loaded bundle under a table and links each icon to the draggable camera. It
 * then lays out the table and selects the bundle that holds a requested item, if there is one.
 */
using UnityEngine;
using System.Linq;

public class BundleUIHandler : MonoBehaviour {
	
	public GameObject prefab;
	public UITable offset;
	public UIDraggableCamera draggableCamera;

    /// <summary>
    /// Set from outside before this screen starts. It is cleared on the first match, so a request
    /// is used only once.
    /// </summary>
    public static string selectBundleByItemId = string.Empty;

	// Use this for initialization
	void Start () {
        GameObject selectObj = null;
		var bundles = BundleManager.Instance.AllBundles;
		for(int i=0; i < bundles.Count; i++)
		{
			var item = bundles[i];
			var op = Instantiate(prefab) as GameObject;
			op.transform.parent = offset.transform;
			op.transform.localPosition = Vector3.zero;
			op.transform.localScale = prefab.transform.localScale;
			op.GetComponent<UIDragCamera>().draggableCamera = draggableCamera;
			op.GetComponent<BundleCarIcon>().Setup(item);
            if (!string.IsNullOrEmpty(selectBundleByItemId) && item.items.ToList().Contains(selectBundleByItemId))
            {
                selectObj = op;
                selectBundleByItemId = string.Empty;
            }
		}
		
		offset.Reposition();
		var grid = draggableCamera.GetComponent<UIGridSelected>();
		
		// The grid's sort order is worked out only if it has not been done yet, and only after the
		// table has been repositioned.
		if(grid.SortedChilds.Count == 0)
			grid.CalculatedSorted();

		if (selectObj)
			grid.ForceSelected(selectObj);
	}
}
