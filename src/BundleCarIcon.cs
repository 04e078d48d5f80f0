/*
 * Shows a purchasable car bundle and whether the player already has every car in it. Setup copies
 * a BundleItem, loads the icon by bundle id and counts the cars whose "<carName>_locked_status"
 * preference is not "true". OnBuy subscribes to ToggleUnlockButton's verification event, then
 * either shows a confirmation when some cars are owned or starts the purchase directly. The
 * verification handler unsubscribes, recounts, refreshes the button and asks GiftingPage to reload
 * gifting cars.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BundleCarIcon : MonoBehaviour
{
    public UITextureDynamic icon;
    public string bundleId = string.Empty;
    public GameObject buyButton;
    public GameObject owned;

    public List<string> cars;
    public bool available;

    /// <summary>
    /// 1 when every car in the bundle is unlocked, 0 otherwise; set by Setup and
    /// OnVerificationComplete.
    /// </summary>
    int unlocked = 0;
    /// <summary>
    /// Applied as the icon tint when the bundle is not fully unlocked.
    /// </summary>
    private Color32 grayColor = new Color32(255, 255, 255, 255);

    void Start()
    {

    }

    public void Setup(BundleItem item)
    {
        this.bundleId = item.id;
        this.cars = item.items.ToList();
        this.available = item.available;
        icon.File = bundleId;
        int count = this.getCountOfAlreadyOwnedCars();
        // Example: with 3 cars, 3 unlocked gives 1 and 2 unlocked gives 0. An empty car list
        // counts 0 of 0 and reads as unlocked.
        if (count == cars.Count)
            this.unlocked = 1;
        else
            this.unlocked = 0;

        if (unlocked == 0)
            this.DisableButton();
        else
            this.EnableButton();
    }

    void OnDestroy()
    {
    }

    public void EnableButton()
    {
        icon.TextureColor = Color.white;
        if (buyButton)
        {
            // Disabling the collider and the MonoBehaviours that utiles.getAllComponents returns
            // for each direct child makes the buy button inert; DisableButton turns both back on.
            buyButton.GetComponent<Collider>().enabled = false;
            for (int i = 0; i < buyButton.transform.childCount; ++i)
            {
                var behaviours = utiles.getAllComponents<MonoBehaviour>(buyButton.transform.GetChild(i));
                foreach (var behaviour in behaviours)
                {
                    behaviour.enabled = false;
                }
            }
        }
        if (owned)
        {
            owned.SetActive(true);
        }
    }

    public void DisableButton()
    {
        icon.TextureColor = grayColor;
        if (buyButton)
        {
            buyButton.GetComponent<Collider>().enabled = true;
            for (int i = 0; i < buyButton.transform.childCount; ++i)
            {
                var behaviours = utiles.getAllComponents<MonoBehaviour>(buyButton.transform.GetChild(i));
                foreach (var behaviour in behaviours)
                {
                    behaviour.enabled = true;
                }
            }
        }
        if (owned)
        {
            owned.SetActive(false);
        }
    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            CameraRotate cameraRotate = CameraRotate.instance;
            if (cameraRotate == null)
            {
                cameraRotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
            }
            if (cameraRotate == null)
            {
                return;
            }
            // Only raises DisableRotating to a floor of 0.2 and never lowers a larger value left
            // by another handler.
            if (cameraRotate.DisableRotating < 0.2f)
            {
                cameraRotate.DisableRotating = 0.2f;
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        CameraRotate cameraRotate = CameraRotate.instance;
        if (cameraRotate == null)
        {
            cameraRotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }
        if (cameraRotate == null)
        {
            return;
        }
        // Drags use the lower floor of 0.1.
        if (cameraRotate.DisableRotating < 0.1f)
        {
            cameraRotate.DisableRotating = 0.1f;
        }
    }


    void OnClick()
    {
        Debug.Log("BundleCarIcon onClick ");
    }

    public void OnBuy()
    {
        ToggleUnlockButton.OnInAppVerificationComplete += OnVerificationComplete;

        if (unlocked == 0)
        {
            var count = getCountOfAlreadyOwnedCars();
            if (count > 0)
            {
                // The count is shown as owned over total, so 2 of 3 cars owned shows "2/3".
                GuiManager.ShowBundleBuyConfirmation(gameObject, count.ToString() + "/" + cars.Count.ToString());
            }
            else
            {
                ToggleUnlockButton.Instance.OnBundleBuy(bundleId, onPurchaseBundleSuccess);
            }
        }
    }

    void onPurchaseBundleSuccess()
    {
        GiftingPage.Instance.GetGiftingCars();
    }

    void _OnBuy()
    {
        ToggleUnlockButton.OnInAppVerificationComplete += OnVerificationComplete;
        ToggleUnlockButton.Instance.OnBundleBuy(bundleId,onPurchaseBundleSuccess);
    }

    void OnVerificationComplete()
    {
        // Each call removes one subscription, while OnBuy and _OnBuy each add one.
        ToggleUnlockButton.OnInAppVerificationComplete -= OnVerificationComplete;
        int count = getCountOfAlreadyOwnedCars();
        if (count == cars.Count)
            this.unlocked = 1;
        else
            this.unlocked = 0;

        if (this.unlocked == 1)
            this.EnableButton();
        else
            this.DisableButton();

        onPurchaseBundleSuccess();
    }

    int getCountOfAlreadyOwnedCars()
    {
        // Only cars whose CarInformations object is present in the scene are counted. A car with
        // no saved status defaults to "true" and counts as locked.
        var carsInScene = Object.FindObjectsOfType<CarInformations>().ToList();
        int count = 0;
        foreach (var change in cars)
        {
            string car = change;
            var carInfo = carsInScene.Find(x => x.carID.Equals(car));

            if (carInfo != null)
            {
                string carNameString = carInfo.carName + "_locked_status";
                string status = PlayerPrefsWrapper.GetString(carNameString, "true");
                if (status != "true")
                    count++;
            }
        }

        return count;
    }

}
