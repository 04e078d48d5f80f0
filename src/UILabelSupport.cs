/*
 * Drives a UILabel that shows the latest support message polled from a server. Update accumulates
 * time and, once updateTimer passes updateInterval, starts SendUserText. That coroutine posts the
 * user id, any pending input text and the bundle id, and parses a changed JSON reply. The first
 * message in that reply goes into Text. Setting Text shapes Arabic where needed and stores the
 * result in ProccesedText, which re-runs Set so the skin restyles the label. downloadingNews
 * blocks further requests until the coroutine ends and restarts the timer from zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UILabelSupport : MonoBehaviour
{

	private class SupportMessage
	{
		public string Text;
		public string Time;
		public bool IsAdmin;
	}

	/// <summary>
	/// Field names must match the keys in the server's JSON, since LitJson maps by name. NextUpdate
	/// becomes the new polling interval in seconds.
	/// </summary>
	private class SupportRespond
	{
		public SupportMessage[] SupportMessages;
		public int NextUpdate;
		public string Error;
	}

	/// <summary>
	/// Raw text of the last reply; an identical later reply is not parsed again.
	/// </summary>
	public string DownLoadedText;
    
    public UIInputDynamic userInput;
    public bool textIsArabic = false;
 
    public string text = string.Empty;
    public UILabelSkin skin;

    private UILabel label;


    public string Text
    {
        set
        {
            if (text != value)
            {
             
                text = value;
                textIsArabic = utiles.IsArabic(text);
                string t = Text;
                // Skins that fix Arabic or localize shape text only while the current language is
                // AR. Without such a skin, the text is shaped whenever it is itself detected as
                // Arabic.
                if (skin != null && (skin.FixArabic || skin.type == UILabelSkin.Type.Localization))
                {
                    if (Translations.CurrentLanguage == LanguageCode.AR)
                    {
                        t = utiles.ToArabic(t);
                    }
                }
                else
                {
                    if (textIsArabic)
                    {
                        t = utiles.ToArabic(t);
                    }
                }
 
				ProccesedText = t;


				label.text = ProccesedText;


            }
        }
        get 
        {
            return text;
        }
    }



	string mProccesedText = string.Empty;
	public string ProccesedText 
	{
		set
		{
			// Only a changed value re-runs Set, so repeating the same message does not restyle the
			// label.
			if (mProccesedText != value)
			{
				mProccesedText = value;
                Set();
            }
		}

		get
		{
			return mProccesedText; 
		}
	}

    public float updateInterval  = 5.0f;

	public float updateTimer;
    

    void Awake()
    {
        // Starting the timer at the interval means the first request fires on the first frame with
        // a positive deltaTime, because the check is strictly greater.
        updateTimer = updateInterval;
        if (label == null)
        {
            Set();
        }
    }

    /// <summary>
    /// Finds or adds the UILabel. With a skin, AssignDataToLabel restyles it, and the label text is
    /// then overwritten with ProccesedText, so the skin's own text choice does not remain. Without
    /// a skin, the text is left alone.
    /// </summary>
    void Set()
    {
        label = gameObject.GetComponent<UILabel>();
        if (label == null)
        {
            label = gameObject.AddComponent<UILabel>();
        }


        if (skin)
        {
            skin.AssignDataToLabel(label,ProccesedText, string.Empty);
			
	
			
            label.text = ProccesedText;
        }
    }

    void OnEnable()
    {
		updateTimer = updateInterval;
		// Clearing the flag lets polling resume even if an earlier SendUserText never reached the
		// line that resets it.
		downloadingNews = false;
        if (label == null)
        {
            Set();
        }

        if (label)
        {
            label.enabled = true;
        }
    }

    void OnDisable()
    {
		updateTimer = updateInterval;
        downloadingNews = false;
        // Set is called only to obtain the label so it can be disabled. Dropping the reference
        // afterwards makes OnEnable run Set again.
        if (label == null)
        {
            Set();
        }
        if (label)
        {
            label.enabled = false;
        }
        label = null;

    }

    

    private bool downloadingNews;
    /// <summary>
    /// Pushing the timer to the interval makes the next Update with positive deltaTime start a
    /// request that carries the typed text.
    /// </summary>
    void DoSend()
    {
        if (!string.IsNullOrEmpty(userInput.text))
        {
            updateTimer = updateInterval;
        }
    }

    void OnDestroy()
    {
        label = null;
    }

	private IEnumerator SendUserText()
	{
		WWWForm form = new WWWForm ();
        form.AddField("userId", ConfigFile.UserId);
        if (!string.IsNullOrEmpty(userInput.text))
        {
			form.AddField("msgText", userInput.text);
            // Cleared once added to the form so later polls do not resend it.
            userInput.text = string.Empty;
        }
        form.AddField("bundle", GameConfig.bundleIdentifier);
		
		WWW www = RequestManager.Get(ConfigFile.InformationServer + "get_news.jsp", form);
		
		yield return www;
		if (www != null && www.isDone)
		{

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("news error " + www.error);
			}
			else
			{
				if (string.IsNullOrEmpty(www.text))
				{
					Debug.LogError("news error Unexpected unswer from server!");
				}
				else
				{
					if (www.text != DownLoadedText)
					{
						DownLoadedText = www.text;
						try
						{
							SupportRespond reply = LitJson.JsonMapper.ToObject<SupportRespond>(DownLoadedText);
							if (reply != null && reply.SupportMessages != null && reply.SupportMessages.Length > 0)
							{
								Text = reply.SupportMessages[0].Text;
								// A NextUpdate of 0 starts the next request on the first frame
								// after the previous one finishes.
								updateInterval = reply.NextUpdate;
							}
							else
							{
								Debug.LogError("news error " + (reply != null ? reply.Error : string.Empty));
							}
						}
						catch (System.Exception e)
						{
							Debug.LogError("news error " + e.Message);
						}
					}
				}
			}
			www = null;
		}

		downloadingNews = false;
		// Resetting to zero waits a full interval, five seconds by default, before the next poll,
		// whether or not the reply changed.
		updateTimer = 0;
	}
    
    public void Update()
    {
		if (downloadingNews) return;
        updateTimer += Time.deltaTime;
        if (updateTimer > updateInterval)
        {
			downloadingNews = true;
			StartCoroutine(SendUserText());

        }
    }

    /// <summary>
    /// Re-applies skin styling on every UILabelSupport that FindObjectsOfType returns, which covers
    /// active objects only.
    /// </summary>
    public static void Refresh()
    {
        UILabelSupport[] objs = FindObjectsOfType(typeof(UILabelSupport)) as UILabelSupport[];
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].Set();
        }
    }



}
