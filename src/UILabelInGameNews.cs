/*
 * Scrolls one news line horizontally through a band of ±Range around the label's starting
 * position, then moves on to the next line. DownloadTheNews fetches JSON, splits its News field
 * into lines and stores them in static fields shared by every instance; a static flag and
 * timestamp keep instances from downloading at the same time. Setting LineIndex sets Text, which
 * picks the direction and Arabic shaping; ProccesedText then places the label just outside the
 * band and restyles it through the skin. Update advances the position, detects the exit and
 * schedules refreshes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UILabelInGameNews : MonoBehaviour 
{
	/// <summary>
	/// Shared by all instances, so one download feeds every news label; DownLoadedText keeps the
	/// raw JSON so an identical response is not parsed again.
	/// </summary>
	public static string[] DownLoadedList = null;
	public static string DownLoadedText;
	
	public GameObject loadingTextGO;
	
	public bool textIsArabic = false;
	/// <summary>
	/// Half-width of the scroll band in the label's local units, measured from the starting center.
	/// </summary>
	public float Range;
	private UILabel label;
	public UILabelSkin skin;
	
	public string text = string.Empty;
	string mProccesedText = string.Empty;
	private Vector3 startCenter = new Vector3();
	private Vector2 startOffset = new Vector3();
	/// <summary>
	/// Snapshot of the transform taken in Awake; every offset is computed in this frozen space, so
	/// moving the transform does not feed back into later positions.
	/// </summary>
	private Matrix4x4 startLocalToWorldMatrix;
	public float ScrollSpeed = 1;
	public float stepSize = 0;
	public float outSideCounter = 0;
	public float timeToRestart;
	public float updateInterval = 5.0f;
	private static float lastDownloadTime = 0;
	public Camera GuiCamera;
	private Vector3 movedCenter;
	private float move;
	
	public enum AnimationDir
	{
		Auto,
		RightToLeft,
		LeftToRight
	}
	public AnimationDir AnimationDirection = AnimationDir.Auto;
	/// <summary>
	/// Returns true at the first character whose code lies in 1575–1609 inclusive; an empty string
	/// returns false.
	/// </summary>
	public bool IsArabic(string strCompare)
	{
		char [] a_cChars = strCompare.ToCharArray();
		foreach(char iChar in a_cChars)
		{
			if ((iChar >= 1575)&&(iChar <= 1609))
			{
				return true;
			}
		}
		return false;
	}
	public string Text
	{
		get 
		{
			return text;
		}
		set 
		{
			if (text != value)
			{	
				text = value;
				textIsArabic = IsArabic(text);
				string txt = Text;
				// Explicit LeftToRight is kept; Auto becomes left-to-right under AR with a
				// localizing skin, and, without such a skin, Arabic text forces left-to-right
				// whatever the setting.
				LeftToRight = AnimationDirection == AnimationDir.LeftToRight;

				if (skin != null && (skin.FixArabic || skin.type == UILabelSkin.Type.Localization))
				{
					if (Translations.CurrentLanguage == LanguageCode.AR)
					{
						if (AnimationDirection == AnimationDir.Auto)
						{
							LeftToRight = true;
						}
						txt = utiles.ToArabic(txt);
					}
				}
				else
				{
					if(textIsArabic)
					{
						LeftToRight = true;
						txt = utiles.ToArabic(txt);
					}
				}
				
				
				
				ProccesedText = txt;	
				label.text = ProccesedText;
			}
		}
	}
	
	public string ProccesedText
	{
		get {
			return mProccesedText;
		}
		set 
		{
			if (mProccesedText != value)
			{
				mProccesedText = value;
				label.text = mProccesedText;
				
				// Places the text just outside the entry edge. For example, with Range 100 and a
				// text width of 40, LeftToRight starts at Move = -120, so the text's right edge
				// sits at -100.
				if (LeftToRight)
				{
					Move = -Range - label.relativeSize.x * 0.5f;
				}
				else
				{
					Move = Range + label.relativeSize.x * 0.5f;
				}
				
				// Turns the pivot offset into the text center, shifts it by Move along x, and maps
				// the result through the frozen matrix.
				Vector2 movedStartCenter = (Vector2)getLocalCenter(startOffset);
				movedStartCenter.x += Move;
				
				movedCenter = startLocalToWorldMatrix.MultiplyPoint(movedStartCenter);
				transform.position = movedCenter;
				// Restyles the label through the skin with the new processed text.
				Set();
			}
		}
	}
	
	private bool LeftToRight = true;
	public int lineIndex = 0;
	public int LineIndex
	{
		get { return lineIndex; }
		set 
		{ 
			lineIndex = value;
			// A missing or empty list clears the text and resets the index to 0.
			if (DownLoadedList == null || DownLoadedList.Length == 0)
			{
				lineIndex = 0;
				Text = string.Empty;
				return;
			}
			
			
			// negative values go tho the last one
			if (lineIndex < 0)
			{
				lineIndex = DownLoadedList.Length - 1;
			}
			// if lineIndex when beyond the last one, make it zero
			if (lineIndex >= DownLoadedList.Length)
			{
				lineIndex = 0;
			}
			
			// Clearing both backing fields makes the Text and ProccesedText setters run even when
			// the new line equals the current one (for example, a one-line list), which restarts
			// the scroll from the entry edge.
			text = string.Empty;
			mProccesedText = string.Empty;
			Text = DownLoadedList[lineIndex];
		}
	}
	
	class NewsRespond
	{
		public string News;
		public int NextUpdate;
		public string Error;
	}
	
	void Awake()
	{
		if (GuiCamera == null)
		{
			GuiCamera = GameObject.Find("MainCamera").camera;
		}
		
		if (label == null)
			Set();
		
		// Captured after Set so the label exists; these values anchor every later position.
		startCenter = transform.position;
		startOffset = label.pivotOffset;
		startLocalToWorldMatrix = transform.localToWorldMatrix;
	}
	
	void Set()
	{
		label = gameObject.GetComponent<UILabel>();
		if (label == null)
			label = gameObject.AddComponent<UILabel>();

		if (skin)
		{
			skin.AssignDataToLabel(label, ProccesedText, string.Empty);
			label.text = ProccesedText;
		}
	}
	
	void OnEnable()
	{
		if (label == null)
		{
			Set();
		}
		if(label)
			label.enabled = true;
	}
	
	void OnDisable()
	{
		// A download stopped with its object never reaches its own reset of the shared flag.
		downloadingNews = false;
		if (label == null)
		{
			Set();
		}
		if(label)
			label.enabled = false;
		label = null;
	}
	
	void OnDestroy() 
	{
		label = null;
	}
	/// <summary>
	/// Static, so while any instance is downloading, every other instance waits.
	/// </summary>
	static bool downloadingNews = false;
	private IEnumerator DownloadTheNews()
	{
		downloadingNews = true;
		
		WWWForm form = new WWWForm();
		form.AddField("language", Translations.CurrentLanguage.ToString());
		form.AddField("bundle", GameConfig.bundleIdentifier);
		
		WWW www = RequestManager.Get(ConfigFile.InformationServer + "get_news_2.jsp", form);
		
		// Wait until done
		yield return www;
		
		// Errors and empty bodies leave the list untouched; lastDownloadTime is still updated
		// below, so the next attempt waits another full updateInterval.
		if (www != null && www.isDone)
		{
			// failed to get the response
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("news error " + www.error);
				// let's download again
			}
			else 
			if (string.IsNullOrEmpty(www.text))
			{
				Debug.LogError("news error Unexpected unswer from server!");
				// a confusing response from the server
				// lets download again
			}
			else
			{
				// DownLoadTexts[] responds from the server
				if (loadingTextGO)
					DestroyImmediate(loadingTextGO, true);
				
				// the download news request has returned with a value, lets analyse it
				if (www.text != DownLoadedText)
				{             
					// global static for storage
					DownLoadedText = www.text;
					try
					{
				
					
					// If News is null the list becomes null, and LineIndex = 0 then clears the
					// text; otherwise scrolling restarts at the first line.
					NewsRespond reply	= LitJson.JsonMapper.ToObject<NewsRespond>(DownLoadedText);
					DownLoadedList 		= reply.News != null ? reply.News.Split('\n') : null;
					LineIndex = 0;
					// NextUpdate is read as seconds, because Update compares it against
					// Time.timeSinceLevelLoad; only this instance's interval changes, although the
					// list is shared.
					updateInterval = reply.NextUpdate;
					}
					catch (Exception e)
					{
						Debug.LogError("news error " + e.Message);
					}
				}
			}
			www = null;
		}
		
		// Set after both success and failure, for the whole shared throttle.
		lastDownloadTime = Time.timeSinceLevelLoad;
		downloadingNews = false;
	}
	
	/// <summary>
	/// Current x offset, in frozen local units, from the starting text center.
	/// </summary>
	float Move = 0;
	public void Update()
	{
		// never run at edit mode
		if (!Application.isPlaying)
			return;
		
		if (LeftToRight)
		{
			// For example, a ScrollSpeed of 1 moves the text one local unit per second.
			Move += Time.deltaTime * ScrollSpeed;
		}
		else
		{
			Move -= Time.deltaTime * ScrollSpeed;
		}
		
		Vector2 movedStartCenter = (Vector2)getLocalCenter(startOffset);
		movedStartCenter.x += Move;
		
		movedCenter = startLocalToWorldMatrix.MultiplyPoint(movedStartCenter);
		
		Vector3 textSize = getTextSize();
		Vector3 diff = startLocalToWorldMatrix.MultiplyVector(new Vector3(Range, 0, 0));
		Vector3 centerMinusRange = startCenter - diff;
		Vector3 centerPlusRange = startCenter + diff;
		
		transform.position = movedCenter;
		
		
		// Mirrors the entry position: once Move passes Range plus half the text width, the text is
		// fully past the far edge, and LineIndex wraps to 0 after the last line.
		if (LeftToRight)
		{
			if (Move > Range + label.relativeSize.x * 0.5f)
			{
				LineIndex++;
			}
		}
		else
		{
			if (Move < -Range - label.relativeSize.x * 0.5f)
			{
				LineIndex++;
			}
		}
		
		// lastDownloadTime starts at 0, so the first download comes once the level has run longer
		// than updateInterval; the flag is set before the coroutine starts so that other instances
		// skip it in the same frame.
		if (!downloadingNews && Time.timeSinceLevelLoad - lastDownloadTime > updateInterval)
		{
			downloadingNews = true;
			StartCoroutine(DownloadTheNews());
		}
	}
	
	/// <summary>
	/// For example, pivot (0, 0) with a relative size of (200, 40) gives a local center of (100,
	/// -20).
	/// </summary>
	public Vector3 getLocalCenter(Vector2 pivot)
	{
		Vector3 localCenter = Vector3.zero;
		Vector2 relativeSize = label.relativeSize;
		
		Vector2 myPivot = pivot;
		localCenter.x += (myPivot.x + 0.5f) * relativeSize.x;
		localCenter.y += (myPivot.y - 0.5f) * relativeSize.y;
		return localCenter;
	}
	
	public Vector3 claculateCenter(Vector2 pivot)
	{
		Vector3 localCenter = getLocalCenter(pivot);
		Vector3 center = startLocalToWorldMatrix.MultiplyPoint(localCenter);
		return center;
	}
	
	public Vector3 getTextSize()
	{
		// Uses MultiplyVector, so only rotation and scale apply, not translation.
		Vector3 size = startLocalToWorldMatrix.MultiplyVector(new Vector3(label.relativeSize.x, label.relativeSize.y, 0));
		return size;
	}
	
	public static void Refresh()
	{
		UILabelInGameNews[] labels = FindObjectsOfType(typeof(UILabelInGameNews)) as  UILabelInGameNews[];
		for (int c = 0; c < labels.Length; c++)
			labels[c].Set();
	}
	
	/// <summary>
	/// In edit mode, the start state is recaptured on each draw so the gizmos follow the object; a
	/// center marker and green/blue lines at center ∓ Range are drawn.
	/// </summary>
	void OnDrawGizmos()
	{
		if (!Application.isPlaying)
		{
			startCenter = transform.position;
			startOffset = label.pivotOffset;
			startLocalToWorldMatrix = transform.localToWorldMatrix;
		}
		
		if (label == null)
			return;
		
		Vector3 center = claculateCenter(label.pivotOffset);
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(center, Vector3.one * 0.01f);
		
		Vector3 diff = transform.localToWorldMatrix.MultiplyVector(new Vector3(Range, 0, 0));
		Vector3 centerMinusRange = center - diff;
		Vector3 centerPlusRange = center + diff;
		Gizmos.color = Color.green;
		Gizmos.DrawLine(centerMinusRange - 0.5f * Vector3.up, centerMinusRange + 0.5f * Vector3.up);
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(centerPlusRange - 0.5f * Vector3.up, centerPlusRange + 0.5f * Vector3.up);
	}
}
