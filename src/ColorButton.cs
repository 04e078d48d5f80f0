/*
 * Lets the player pick a smoke color. Selecting the item saves the colors of its progressBarGUI
 * and hands them to the scene's BuySmoke, while press and drag keep the camera from rotating.
 */
using System;

using UnityEngine;

public class ColorButton : MonoBehaviour {


    progressBarGUI ppg = null;
    CameraRotate r;

    /// <summary>
    /// Shared by all instances. Any instance's OnDestroy clears it, and the next OnSelectItem finds
    /// it again.
    /// </summary>
    static BuySmoke buyButton = null;

    void Start()
    {
        if (ppg == null)
        {
            ppg = gameObject.GetComponent<progressBarGUI>();
        }

        if (buyButton == null)
        {
            buyButton = FindObjectOfType(typeof(BuySmoke)) as BuySmoke;
        }
    }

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


    void OnSelectItem()
    {

        if (ppg == null)
        {
            ppg = gameObject.GetComponent<progressBarGUI>();
        }

        // The colors are serialized, Base64-encoded and stored under "SmokeColor" before BuySmoke
        // is told.
        EncryptedPlayerPrefs.SetString("SmokeColor", Convert.ToBase64String(utiles.Serialize(ppg.colors)));

        if (buyButton == null)
        {
            buyButton = FindObjectOfType(typeof(BuySmoke)) as BuySmoke;
        }

        buyButton.SettyresColor(ppg.colors);
    }

    void OnDrag(Vector2 delta)
    {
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


    void OnDestroy() {
        buyButton = null;
    }
}
