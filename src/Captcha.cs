/*
 * Shows a random code through the GUI manager and checks the typed answer, reporting success to
 * one static callback. Show stores the callback and makes a new code. A wrong answer shows the
 * same code again after one second, and only a match calls back.
 */
using UnityEngine;

public class Captcha : MonoBehaviour
{
    public delegate void CaptchaCallBack(bool success);
    /// <summary>
    /// Because this is static and shared, each call to Show replaces the callback of any earlier
    /// caller.
    /// </summary>
    public static CaptchaCallBack _CaptchaCallBackDelegate;

    public static Captcha Instance = null;
    
    private GuiManager gui;

    public int CaptchaLength = 5;
    private string captchaString = string.Empty;

    public static void SetCallBack(CaptchaCallBack callback)
    {
        _CaptchaCallBackDelegate = callback;
    }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    public void Show(CaptchaCallBack callback)
    {
        SetCallBack(callback);
        // The code is the first CaptchaLength lower-case hex digits of a new dashless GUID. Any
        // length above 32 makes Substring throw.
        this.captchaString = System.Guid.NewGuid().ToString("N").Substring(0, CaptchaLength);
        if (gui == null)
        {
            gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
        }
        GuiManager.ShowCaptchaMessage(this.gameObject, this.captchaString);
    }

    void InvalidCaptcha()
    {
        if (gui == null)
        {
            gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
        }
        GuiManager.ShowCaptchaMessage(this.gameObject, this.captchaString);
    }

    void OnOK(string captcha)
    {
        // The comparison is exact and case-sensitive, so upper-case input never matches.
        if (string.Equals(this.captchaString, captcha))
        {
            Debug.Log("Captcha Successfull");
            
            if (_CaptchaCallBackDelegate != null)
            {
                _CaptchaCallBackDelegate(true);
            }
        }
        else
        {
            Debug.Log("Captcha Invalid");
            Invoke("InvalidCaptcha", 1.0f);
        }
    }

    void OnCancel(string captcha)
    {

    }
}
