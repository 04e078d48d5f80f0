/*
 * Drives one car tile in a gifting grid. It finds the car's CarInformations among the grid's
 * sorted children and cuts the icon from an atlas of 8 columns by 16 rows. It greys or whitens the
 * icon, by ownership in setInfo or by the saved lock key in SetCar and OnClick(string). Setup
 * defers setInfo by one frame. Presses, clicks and drags raise CameraRotate.DisableRotating.
 * Clicks also move the selector highlight and either forward to a handler object or lock-check the
 * car and select it in the grid. focusArea, r, table and lastSelected are static, so every tile
 * shares them.
 */
using UnityEngine;
using System.Collections;

public class GiftCarButton : MonoBehaviour
{
	public string CarId;
	public string inAppId;
	public object Data;
	public UITextureDynamic icon;
    public UIGridSelected grid;
    public GameObject handler;
    public GameObject lockGui;
    public GameObject unlockGui;
    /// <summary>
    /// Static, so the first UITable found above any tile is cached and reused by every tile.
    /// </summary>
    private static UITable table;
    public Color grayColor = new Color(1f, 1f, 1f, 0.4f);

    /// <summary>
    /// Cells count from the top-left. Index 10 gives x 2 and y 14, so u spans 0.25–0.375 and v
    /// spans 0.875–0.9375. Indices 0–127 stay inside the texture.
    /// </summary>
    private void setUV(int index)
    {
        int x = index % 8;
        int y = 15 - index / 8;
        float sizeX = 0.125f;
        float sizeY = 0.0625f;
        // Corners are added in the order top-right, bottom-right, bottom-left, top-left.
        icon.uv.Clear();
        icon.uv.Add(new Vector2(x * sizeX + sizeX, y * sizeY + sizeY));
        icon.uv.Add(new Vector2(x * sizeX + sizeX, y * sizeY));
        icon.uv.Add(new Vector2(x * sizeX, y * sizeY));
        icon.uv.Add(new Vector2(x * sizeX, y * sizeY + sizeY));
        icon.MarkAsChanged();
    }
    static DrawFocuseArea focusArea;

    static CameraRotate r = null;

    void Start()
    {
        if (focusArea == null)
        {
            focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
        }

        if(r == null)
        {
            r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }

        if (lockGui == null)
        {
            lockGui = utiles.findChildByName(gameObject, "Lock");
        }

        if (unlockGui == null)
        {
            unlockGui = utiles.findChildByName(gameObject, "Ribbon");
        }
    }

    public void Setup(){
        // setInfo runs one frame later, through the CoSetInfo coroutine.
        StartCoroutine(CoSetInfo());
    }

    void OnEnable(){
        
    }
    
    /// <summary>
    /// Flags the grid and asks the parent table to lay out again, so the remaining tiles are
    /// repositioned.
    /// </summary>
    void OnDisable(){
        grid.reposition = true;
        reposition();
    }

    IEnumerator CoSetInfo(){
        yield return null;
        setInfo();
    }
    
    public void setInfo()
    {
        CarInformations info = getCarInfo();
        // With no matching car the tile hides itself and forces a table relayout.
        if(info == null)
        {
            Debug.LogError("can not find info " + CarId);
            gameObject.SetActive(false);
            grid.reposition = true;
            reposition();
            return;
        }
        reposition();

        // Repeated from Start because setInfo is public and can run before Start has.
        if (lockGui == null)
        {
            lockGui = utiles.findChildByName(gameObject, "Lock");
        }

        if (unlockGui == null)
        {
            unlockGui = utiles.findChildByName(gameObject, "Ribbon");
        }

        // Ownership comes from GiftingPage's MyItems, matched on product ID ignoring case. A
        // missing item or a quantity of 0 counts as not owned.
        InventoryItem ownedItem = GiftingPage.Instance.MyItems.Find(x => x.produdctID.Equals(CarId, System.StringComparison.OrdinalIgnoreCase));
        bool owned = (ownedItem != null) ? ownedItem.quantity > 0 : false;


        setUV(info.IconIndex);

        if (lockGui) lockGui.SetActive(!owned);
        if (unlockGui) unlockGui.SetActive(owned);

        if (!owned)
        {
            icon.TextureColor = grayColor;
        }
        else
        {
            icon.TextureColor = Color.white;
            // The count label shows only for duplicates. Quantity 3 shows "3", while quantity 1
            // hides the label and clears its text.
            UILabel frequency = utiles.findChildByName<UILabel>(gameObject, "frequency");
            frequency.gameObject.SetActive(ownedItem.quantity > 1);
            frequency.text = (ownedItem.quantity > 1) ? ownedItem.quantity.ToString() : string.Empty;
        }
    }

    /// <summary>
    /// Acts only while grid.reposition is set. The flag is cleared only once a UITable ancestor is
    /// found, so without one it stays set for later calls.
    /// </summary>
    void reposition(){
        if(grid.reposition){
           if(table == null)
                table = gameObject.GetComponentInParent<UITable>();
            if (table != null)
            {
                table.repositionNow = true;
                grid.reposition = false;
            }
            
        }
    }

    /// <summary>
    /// Unlike setInfo, this reads lock state from the saved key and leaves the Lock and Ribbon
    /// objects untouched. An unknown car leaves the icon as it was.
    /// </summary>
    public void SetCar(string _CarId)
    {
        CarId = _CarId;
        CarInformations info = getCarInfo();
        if (info == null)
        {
            Debug.LogError("car " + CarId + " not found ");
            return;
        }
        setUV(info.IconIndex);

        string LockCarKey = info.carName + "_locked_status";
        // A missing key defaults to "true", so a car counts as locked until a saved value says
        // otherwise.
        bool locked = PlayerPrefsWrapper.GetString(LockCarKey, "true") == "true";
        if (locked)
        {

            icon.TextureColor = grayColor;
        }
        else
        {
            icon.TextureColor = Color.white;
            
        }
    }

    void Update()
    {
    }

    void OnDestroy(){
    }

    /// <summary>
    /// On press down, raises DisableRotating to at least 0.2 and never lowers a larger value.
    /// </summary>
    void OnPress(bool pressed)
    {
        if(pressed)
        {
            if (r == null) r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
            if(r == null )
            {
                return;
            }

            if(r.DisableRotating < 0.2f)
                r.DisableRotating = 0.2f;
        }
    }

	void OnClick()
	{
        if (r == null) r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;

        if (r == null) return;
        
        if(r.DisableRotating < 0.2f)
            r.DisableRotating = 0.2f;

        // With a handler, the click goes to it as OnClick with this tile. Without one, the string
        // overload does the lock check and grid selection.
        if (handler != null)
        {
            handler.SendMessage("OnClick", this);
        }
        else
        {
            OnClick(CarId);
        }


        // Moves the selector highlight: the previous tile's selector, remembered in the static
        // lastSelected, is disabled before this tile's is enabled.
        if (lastSelected != null)
        {
            UITextureDynamic selector = utiles.findChildByName<UITextureDynamic>(lastSelected, "selector");
            if (selector != null)
            {
                selector.enabled = false;
            }
        }
        UITextureDynamic currentSelector = utiles.findChildByName<UITextureDynamic>(gameObject, "selector");
        if (currentSelector != null)
        {
            currentSelector.enabled = true;
        }
        lastSelected = gameObject;
	}

    /// <summary>
    /// Only notifies the handler; without one, a select does nothing beyond the rotation hold.
    /// </summary>
    private void OnSelectItem()
    {
        if (r == null) r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;

        if (r == null) return;

        if (r.DisableRotating < 0.2f)
            r.DisableRotating = 0.2f;

        if (handler != null)
        {
            handler.SendMessage("OnSelect", this);
        }
    }
    static GameObject lastSelected;

	/// <summary>
	/// Greys a locked car and disables focus, or whitens an unlocked one and enables focus, then
	/// makes the car object the grid's selection.
	/// </summary>
	public void OnClick(string carId)
	{
        if (grid == null) return;

        CarInformations carSpec = getCarInfo();
        if (carSpec == null) return;
        setUV(carSpec.IconIndex);

        string LockCarKey = carSpec.carName + "_locked_status";
        bool locked = PlayerPrefsWrapper.GetString(LockCarKey, "true") == "true";
        if (locked)
        {
            icon.TextureColor = grayColor;
        }
        else
        {
            icon.TextureColor = Color.white;

        }

        if (carSpec != null)
        {
            string LockCar = (carSpec.carName + "_locked_status");
            string unlockCarPieces = PlayerPrefsWrapper.GetString(LockCar,"true");

            if(focusArea == null)
                focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;

            if(unlockCarPieces.Equals("true"))
            {
                if(focusArea!= null)focusArea.DisableFocus();
            }
            else{
                if(focusArea!= null)
                    focusArea.EnableFocus();
            }

            if (carSpec.gameObject != grid.Selected)
            {
                grid.Selected = carSpec.gameObject;
            }
        }
	}

    /// <summary>
    /// Dragging sets a lower floor of 0.1 than pressing or clicking does.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (r == null) r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;

        if (r == null) return;

        if (r.DisableRotating < 0.1f)
            r.DisableRotating = 0.1f;
    }


    /// <summary>
    /// Returns null with a logged error when grid or nodesParent is missing, and null without a log
    /// when no child matches.
    /// </summary>
    public CarInformations getCarInfo()
    {
        if(grid == null)
        {
            Debug.LogError("grid is null");
            return null;
        }
        if (grid.nodesParent == null)
        {
            Debug.LogError("grid.nodesParent is null");
            return null;
        }
        // Builds the sorted list on first use while it is empty.
        if (grid.SortedChilds.Count == 0) grid.CalculatedSorted();
        for (int i = 0; i < grid.SortedChilds.Count; ++i)
        {
            if (grid.SortedChilds[i] == null)
                continue;
            GameObject child = grid.SortedChilds[i].gameObject;
            CarInformations info = child.GetComponent<CarInformations>();
            // A DWS_ prefix is stripped and both IDs are lower-cased, so CarId "DWS_Abc" matches
            // carID "abc".
            string carid = this.CarId.Replace("DWS_","");
            if (info.carID.ToLower() == carid.ToLower())
            {
                return info;
            }
        }
        return null;
    }
}
