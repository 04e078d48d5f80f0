/*
 * Shows a car's icon from its atlas index and tints it gray when the car's stored lock status is
 * "true". SetCar records the id and resolves it through getCarInfo, which searches the grid's
 * sorted children for a CarInformations whose carID matches, ignoring case. Two fixed ids get
 * stock icons when no car matches.
 */
using UnityEngine;

public class CarButton1 : MonoBehaviour {

    public string CarId;
    public UITextureDynamic icon;
    public UIGridSelected grid;

    public Color grayColor = new Color(1, 1, 1, 0.4f);

    /// <summary>
    /// Uses the same atlas layout as CarButton: 8 columns of 0.125 and 16 rows of 0.0625, with row
    /// 0 at the top. Index 9 gives column 1 and row 14.
    /// </summary>
    void setUV(int index)
    {

        int columnIndex = index % 8;
        int rowIndex = 15 - index / 8;
        float tileSize = 0.125f;
        float tileSizeHeight = 0.0625f;

        icon.uv.Clear();
        icon.uv.Add(new Vector2(columnIndex * tileSize + tileSize, rowIndex * tileSizeHeight + tileSizeHeight));  // Top-right
        icon.uv.Add(new Vector2(columnIndex * tileSize + tileSize, rowIndex * tileSizeHeight));                // Bottom-right
        icon.uv.Add(new Vector2(columnIndex * tileSize, rowIndex * tileSizeHeight));                           // Bottom-left
        icon.uv.Add(new Vector2(columnIndex * tileSize, rowIndex * tileSizeHeight + tileSizeHeight));          // Top-left


        icon.MarkAsChanged();
    }


    // Use this for initialization
    void Start () {
	
	}


    public void SetCar(string _CarId)
    {

        CarId = _CarId;

        CarInformations ci = getCarInfo();

        // Only the exact ids "smoke_99" and "nos_99", in any case, get fixed icons when no car
        // matches; any other id is only logged.
        if (ci == null)
        {
            if (_CarId.ToLower() == "smoke_99")
            {
                icon.File = "Wheel_Win";
            }
            else if (_CarId.ToLower() == "nos_99")
            {
                icon.File = "NOS_Win";
            }
            else
            {
                Debug.LogError("car " + CarId + " not found ");
            }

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
    }

    public CarInformations getCarInfo()
    {

        if (grid == null)
        {
            Debug.LogError("grid is null");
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
            GameObject child = grid.SortedChilds[i].gameObject;

            CarInformations carInfo = child.GetComponent<CarInformations>();
            // Unlike CarButton, no "dws_" prefix is stripped, so the id must equal carID apart
            // from case; the first match is returned.
            if (carInfo.carID.ToLower() == this.CarId.ToLower())
            {
                return carInfo;
            }
        }

        return null;
    }

}
