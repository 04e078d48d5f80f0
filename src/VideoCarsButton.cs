/*
 * Controls the garage button that opens the VideoCars screen. On Start it walks the car grid and
 * keeps cars whose locked-status preference is still "true". It looks each one up in
 * NetworkChecker's product configurations and files it in the static VideoCars list (ad count
 * above zero) or the ShareCars list (share count above zero). The button is disabled, with its
 * icon switched, when configurations are missing or both lists end up empty. UnlockCar removes a
 * car by id and disables the button once both lists are empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VideoCarsButton : MonoBehaviour
{
    public static List<CarInformations> VideoCars;
    public static List<CarInformations> ShareCars;
    UIGridSelected grid;
    public VideoCarsButton() { }
    static VideoCarsButton _instance = null;
    /// <summary>
    /// Returns the cached instance, or else searches the garage root for the named child. A failed
    /// search is not cached, so every later call searches again; a missing root logs an error and
    /// returns null.
    /// </summary>
    public static VideoCarsButton Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            GameObject g = GameObject.Find("_Inst_GarageScene");
            if (g != null)
            {
                _instance = utiles.findChildByName<VideoCarsButton>(g, "Button(videoCars)", false);
                return _instance;
            }

            Debug.LogError("VideoCarsButton instance is null!!!");
            return null;
        }
        set { _instance = value; }
    }

    void Start()
    {
        // Registers itself first, so Instance is set even when the button is disabled just below.
        Instance = this;
        // On this early exit the static lists are not recreated by this call.
        if (NetworkChecker.Instance == null || NetworkChecker.Instance.productConfigurations == null || NetworkChecker.Instance.productConfigurations.Count == 0)
        {
            
            if (NetworkChecker.Instance == null)
                Debug.Log("NetworkChecker.Instance == null");
            else if (NetworkChecker.Instance.productConfigurations == null)
                Debug.Log("NetworkChecker.Instance.productConfigurations == null");
            else if (NetworkChecker.Instance.productConfigurations.Count == 0)
                Debug.Log("NetworkChecker.Instance.productConfigurations.Count == 0");
            
            SetState(false);
            return;
        }
        VideoCarsButton.VideoCars = new List<CarInformations>();
        VideoCarsButton.ShareCars = new List<CarInformations>();
        
        GameObject go = GameObject.Find("_Inst_GarageScene");
        if (go != null)
        {
            GameObject go3 = utiles.findChildByName(go, "carView", false);
            this.grid = utiles.findChildByName<UIGridSelected>(go3, "camera", false);
            if (this.grid != null)
            {
                for (int i = 0; i < this.grid.SortedChilds.Count; i++)
                {
                    GameObject go4 = this.grid.SortedChilds[i].gameObject;
                    CarInformations carInfo = go4.GetComponent<CarInformations>();
                    string pref_name = carInfo.carName + "_locked_status";
                    // A missing preference defaults to "true", so a car never saved counts as
                    // locked; any other stored string counts as unlocked.
                    bool locked = PlayerPrefsWrapper.GetString(pref_name, "true") == "true";
                    if (!locked) continue;

                    string car_id = carInfo.carID;

                    // For this one bundle identifier, product ids carry a prefix, so car "12" is
                    // looked up as "DWS_12".
                    if (GameConfig.bundleIdentifier == "com.norvotor.driftwars")
                    {
                        car_id = "DWS_" + car_id;
                    }

                    #region Check ProductConfigurations
                    if (NetworkChecker.Instance != null)
                    {
                        ProductConfiguration conf = NetworkChecker.Instance.productConfigurations.Find(x => x.id.Equals(car_id));
                        if (conf != null)
                        {
                            // Ads take priority: a car with both counts above zero goes only into
                            // VideoCars.
                            if (conf.maxAdCount > 0)
                            {
                                VideoCarsButton.VideoCars.Add(carInfo);
                            }
                            else
                            {
                                if (conf.maxShareCount > 0)
                                {
                                    VideoCarsButton.ShareCars.Add(carInfo);
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
        }

        // A missing garage root or grid also leaves both lists empty, which disables the button.
        if (VideoCarsButton.VideoCars.Count == 0  &&  VideoCarsButton.ShareCars.Count == 0)
        {
            Debug.Log("VideoCars.Count == 0");
            SetState(false);
        }
    }

    void OnClick()
    {
        CameraRotate instance = (CameraRotate)FindObjectOfType(typeof(CameraRotate));
        if (instance != null)
        {
            instance.DisableGUI();
        }
        GuiManager.SetGui("VideoCars", string.Empty);
        CameraRotate.instance.DisableRotating = 1000f;

    }

    void OnDestroy()
    {
        // Only VideoCars is cleared; ShareCars keeps its contents until the next Start replaces
        // it.
        VideoCarsButton.VideoCars = null;
    }

    void SetState(bool state)
    {
        // The collider is switched together with the icon file: "freecar" when on, "freecar_d"
        // when off.
        base.collider.enabled = state;
        if (state)
        {
            utiles.findChildByName<UITextureDynamic>(this, "icon").File = "freecar";
        }
        else
        {
            utiles.findChildByName<UITextureDynamic>(this, "icon").File = "freecar_d";
        }
    }
    /// <summary>
    /// Removes a matching car from VideoCars only; ShareCars is never changed here. Example: one
    /// video car and no share cars; unlocking it empties both, so the button is disabled.
    /// </summary>
    public static void UnlockCar(string carId)
    {
        CarInformations car = VideoCars.Find((x) => { return x.carID.Equals(carId); });
        if (car != null)
        {
            VideoCarsButton.VideoCars.Remove(car);
        }

        if (VideoCars.Count == 0  &&  ShareCars.Count == 0 && Instance != null)
        {
            Debug.Log("VideoCars.Count == 0 && Instance != null");
            Instance.SetState(false);
        }
    }
}
