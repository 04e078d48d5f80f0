/*
 * Shows one selectable item in a scrolling picker: an icon cut from an 8×16 tile atlas, grayed
 * when the item's stored lock status is "true", or a fixed icon file for nitro, smoke, effect and
 * helmet ids. Enabling a button schedules setInfo for the end of the frame. setInfo resolves the
 * id against the CarInformations objects under the grid, hides the button if nothing matches and
 * asks the parent UITable to relayout. Press, click, select and drag all push
 * CameraRotate.DisableRotating up to a floor. Clicks go either to a handler object by SendMessage
 * or to a grid selection that also toggles the focus area, and a static reference keeps only the
 * last clicked button's "selector" child shown.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class CarButton : MonoBehaviour {

    public string CarId;
    public object Data;
    public UITextureDynamic icon;

    public UIGridSelected grid;

    public Color grayColor = new Color(1, 1, 1, 0.4f);

    public GameObject handler;
    /// <summary>
    /// Shared by every CarButton and filled by the first one that repositions while it has a
    /// UITable parent.
    /// </summary>
    static UITable table;

    /// <summary>
    /// Static, so only one button across all instances shows its selector at a time.
    /// </summary>
    static GameObject lastSelected = null;
    static DrawFocuseArea focusArea = null;  // we use this to determine if the focus area should be stopped

    /// <summary>
    /// Maps an atlas index to four UV corners, with 8 tiles per row at 0.125 wide and 16 rows at
    /// 0.0625 high, and row 0 at the top of the texture. Example: index 10 gives column 2 and row
    /// 15 - 1 = 14, so u spans 0.25 to 0.375 and v spans 0.875 to 0.9375. Indices above 127 give a
    /// negative row.
    /// </summary>
    void setUV(int index){

        int columnIndex = index % 8;
        int rowIndex = 15 - index / 8;
        float tileSize = 0.125f;
        float tileSizeHeight = 0.0625f;

        icon.uv.Clear();
        icon.uv.Add(new Vector2(columnIndex * tileSize + tileSize, rowIndex * tileSizeHeight + tileSizeHeight));  // Top-right
        icon.uv.Add(new Vector2(columnIndex * tileSize + tileSize, rowIndex * tileSizeHeight));                // Bottom-right
        icon.uv.Add(new Vector2(columnIndex * tileSize, rowIndex * tileSizeHeight));                           // Bottom-left
        icon.uv.Add(new Vector2(columnIndex * tileSize, rowIndex * tileSizeHeight + tileSizeHeight));          // Top-left


        // The uv list is edited in place, so the widget is told to rebuild.
        icon.MarkAsChanged();
    }

    // Use this for initialization
    void Start()
    {
        // Both lookups fill static fields, so only the first button to start searches the scene.
        if (focusArea == null)
        {
            focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
        }

        if (r == null)
        {
            r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }
    }


    void OnEnable()
    {
        // setInfo runs at the end of the frame in which the button was enabled, not during
        // OnEnable itself.
        StartCoroutine(CoSetInfo());
    }

    void OnDisable() {
        // Forces a table relayout so the slot of the disabled button closes up.
        grid.reposition = true;
        reposition();
    }

    IEnumerator CoSetInfo() {
        yield return new WaitForEndOfFrame();

        setInfo();
    }

    public void setInfo() {
        // Ids are compared in lower case, and the special-item prefixes below get "dws_" in front
        // for one bundle identifier only.
        string _CarId = CarId.ToLower();

        string nitros3common = "nos";
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            nitros3common = "dws_nos";
        }

        string tyise3common = "smoke";
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            tyise3common = "dws_smoke";
        }

        string tyise3 = "effect";
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            tyise3 = "dws_effect";
        }

        // Copied so that the prefixing does not change the shared identifier list.
        List<string> helmetsIDs = new List<string>(InAppProducts._nonConsumablesHelmetsIdentifiers);
        if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
        {
            for (int i = 0; i < helmetsIDs.Count; i++)
            {
                helmetsIDs[i] = "dws_" + helmetsIDs[i];
            }
        }

        // The checks run in this order and the first match wins, so an id containing both "smoke"
        // and "nos" gets the wheel icon. The first three checks are substring matches, but the
        // helmet check needs the whole id to equal a list entry.
        if (_CarId.Contains(tyise3common))
        {
            icon.File = "Wheel_Win";
            return;
        }
        else if (_CarId.Contains(nitros3common))
        {
            icon.File = "NOS_Win";
            return;
        }
        else if (_CarId.Contains(tyise3))
        {

            icon.File = "Effect_Reward";

            return;
        }
        else if (helmetsIDs.Contains(_CarId)) 
		{
            // The helmet icon file is the id without its "dws_" prefix.
            icon.File = _CarId.Replace("dws_", string.Empty);
            return;
        }

        CarInformations carInfo = getCarInfo();


        // An id that matches no item hides the button and forces a relayout so that no gap is
        // left.
        if (carInfo == null)
        {
            Debug.LogError("can not find info " + CarId);
            this.gameObject.SetActive(false);

            grid.reposition = true;
            reposition();

            return;
        }

        reposition();



        // get the lock status
        string lockKey = carInfo.carName + "_locked_status";
        // Only the exact string "true" counts as locked, and "true" is also the value passed as
        // the default.
        bool locked = (PlayerPrefsWrapper.GetString(lockKey, "true") == "true") ? true : false;

        setUV(carInfo.IconIndex);

        if (locked)
        {
            icon.TextureColor = grayColor;
        }
        else
        {
            icon.TextureColor = Color.white;
        }
    }


    /// <summary>
    /// Does nothing unless grid.reposition is set. The flag is cleared only once a parent UITable
    /// is found, so otherwise the request stays pending.
    /// </summary>
    void reposition() {
        if (grid.reposition)
        {
            if (table == null)
            {
                table = this.gameObject.GetComponentInParent<UITable>();
            }

            if (table != null)
            {
                table.repositionNow = true;
                grid.reposition = false;
            }
        }
    }


    /// <summary>
    /// Sets the id and refreshes the icon and tint at once. Unlike setInfo, it has no special-item
    /// icons and does not hide the button or relayout.
    /// </summary>
    public void SetCar(string _CarId){

        CarId = _CarId;

        CarInformations carinfo = getCarInfo();

        if (carinfo == null)
        {
            Debug.LogError("car " + CarId + " not found ");
            return;
        }

        setUV(carinfo.IconIndex);


        // get the lock status
        string lockKey = carinfo.carName + "_locked_status";
        bool locked = (PlayerPrefsWrapper.GetString(lockKey, "true") == "true") ? true : false;

        if (locked)
        {
            icon.TextureColor = grayColor;
        }
        else
        {
            icon.TextureColor = Color.white;
        }
    }


	// Update is called once per frame
	void Update () {
	
	}


    void OnDestroy()
    {

    }

    /// <summary>
    /// Raises DisableRotating to at least 0.2 on press but never lowers a larger value. OnClick and
    /// OnSelectItem apply the same floor, and OnDrag applies 0.1.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (pressed)
        {
            if (r == null)
            {
                r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
            }

            if (r == null)
            {
                return;
            }

            if (r.DisableRotating < 0.2f)
            {
                r.DisableRotating = 0.2f;
            }
        }
    }

    void OnClick()
    {
        if (r == null)
        {
            r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }

        if (r == null)
        {
            return;
        }

        if (r.DisableRotating < 0.2f)
        {
            r.DisableRotating = 0.2f;
        }


        // With a handler set, the click goes only to it and the grid selection in OnClick(string)
        // is skipped. The selector swap below runs either way.
        if (handler != null)
        {
            handler.SendMessage("OnClick", this);
        }
        else
        {
            OnClick(CarId);
        }




        // The previous button's "selector" child is hidden before this one's is shown, so clicking
        // the same button twice leaves it shown.
        if (lastSelected != null)
        {
            // disable old selected
            UITextureDynamic selectorUITexture = utiles.findChildByName<UITextureDynamic>(lastSelected, "selector");
            if (selectorUITexture != null)
            {
                selectorUITexture.enabled = false;
            }
        }


        // select new 
        

        UITextureDynamic selectorUITextureNew = utiles.findChildByName<UITextureDynamic>(gameObject, "selector");
        if (selectorUITextureNew != null)
        {
            selectorUITextureNew.enabled = true;
        }

        lastSelected = this.gameObject;
    }


    /// <summary>
    /// Forwards the select event to the handler as OnSelect; without a handler, only the rotation
    /// floor is applied.
    /// </summary>
    void OnSelectItem() {

        if (r == null)
        {
            r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }

        if (r == null)
        {
            return;
        }

        if (r.DisableRotating < 0.2f)
        {
            r.DisableRotating = 0.2f;
        }


        if (handler != null) {
            handler.SendMessage("OnSelect", this);
        }
     }

    /// <summary>
    /// The carId argument is not read; the item is looked up through the CarId field. This
    /// refreshes the icon, disables the focus area for a locked item and enables it otherwise, and
    /// then makes the item's object the grid's selection.
    /// </summary>
    public void OnClick(string carId){

        if (grid == null)
        {
            return;
        }

        CarInformations ci = getCarInfo();

        if (ci == null)
        {
            return;
        }

        setUV(ci.IconIndex);

        // get the lock status
        string lockKey = ci.carName + "_locked_status";
        bool locked = (PlayerPrefsWrapper.GetString(lockKey, "true") == "true") ? true : false;

        if (locked)
        {
            icon.TextureColor = grayColor;
        }
        else
        {
            icon.TextureColor = Color.white;
        }

        if (ci != null)
        {
            string lockStatus = PlayerPrefsWrapper.GetString(lockKey, "true");

            // check the focus area
            if (focusArea == null)
            {
                focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
            }
            if (lockStatus.Equals("true") && focusArea != null)
            {
                focusArea.DisableFocus();
            }
            else if(focusArea != null)
            {
                focusArea.EnableFocus();
            }


            if (ci.gameObject != grid.Selected)
            {
                grid.Selected = ci.gameObject;
            }
        }

    }


    void OnDrag(Vector2 delta){

        if (r == null)
        {
            r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }

        if (r == null)
        {
            return;
        }

        if (r.DisableRotating < 0.1f)
        {
            r.DisableRotating = 0.1f;
        }
    }

    /// <summary>
    /// The sorted list is built on first use. The "dws_" prefix is removed in any case before the
    /// case-insensitive compare. The first match wins, and null means no match.
    /// </summary>
    public CarInformations getCarInfo(){
        
        if (grid == null) {
            Debug.LogError("grid is null", gameObject);
            return null;
        }

        if (grid.nodesParent == null)
        {
            Debug.LogError("grid.nodesParent is null");
            return null;
        }

        if (grid.SortedChilds.Count == 0)
        {
            grid.CalculatedSorted();
        }

        for (int i = 0; i < grid.SortedChilds.Count; i++)
        {
            // Null entries are skipped, including destroyed objects under Unity's null comparison.
            // Example: CarId "DWS_Car5" becomes "car5" and matches a carID of "Car5".
            if (grid.SortedChilds[i] == null)
            {
                continue;
            }

            GameObject child = grid.SortedChilds[i].gameObject;


            CarInformations carInfo = child.GetComponent<CarInformations>();

            string cn = this.CarId.ToLower().Replace("dws_", string.Empty);
            if (carInfo.carID.ToLower() == cn.ToLower())
            {
                return carInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// A CameraRotate cached once for all CarButton instances, filled by Start or lazily by the
    /// input handlers.
    /// </summary>
    private static CameraRotate r = null;
}
