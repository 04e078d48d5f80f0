using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UILabelNews : MonoBehaviour 
{
	/// <summary>
	/// Unlike UILabelInGameNews, each ticker keeps its own list, timer and download flag.
	/// </summary>
	public string[] DownLoadedList;
	public string DownLoadedText;
	
	public GameObject loadingTextGO;
	
	public bool textIsArabic = false;
	/// <summary>
	/// True means the text scrolls from startPos toward endPos, which is increasing x.
	/// </summary>
	bool Direction;
	
	private UILabel label;
	
	public UILabelSkin skin;
	
	public string text = string.Empty;
	string mProccesedText = string.Empty;
	private float startPos = 0;
	private float endPos = 1;
	public float ScrollSpeed = 1;
	public float stepSize = 0;
	public float outSideCounter = 0;
	public float timeToRestart;
	public float updateInterval = 5.0f;
	public float updateTimer = 0.0f;
	
	/// <summary>
	/// The main camera in the scene with orthogonal projection
	/// </summary>
	public Camera GuiCamera;
	
	/// <summary>
	/// Enum contain list of animation Directions
	/// </summary>
	public enum AnimationDir
	{
		Auto,
		RightToLeft,
		LeftToRight
	}
	public AnimationDir AnimationDirection = AnimationDir.Auto;
	
	/// <summary>
	/// Check if string is Arabic or not
	/// </summary>
	/// <param name="strCompare">
	/// A compare string that need to check i it contain Arabic characters or not<see cref="System.String"/>
	/// </param>
	/// <returns>
	/// retrun ture if the param str contain Arabic characters, or else return false<see cref="System.Boolean"/>
	/// </returns>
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
	
	/// <summary>
	/// Return the Text that contain in the UILabelNews
	/// </summary>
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
				Direction = AnimationDirection == AnimationDir.LeftToRight;
				if (skin != null && (skin.FixArabic || skin.type == UILabelSkin.Type.Localization))
				{
					if (Translations.CurrentLanguage == LanguageCode.AR)
					{
						if (AnimationDirection == AnimationDir.Auto)
						{
							Direction = true;
						}
						txt = utiles.ToArabic(txt);
					}
				}
				else
				{
					if(textIsArabic)
					{
						Direction = true;
						txt = utiles.ToArabic(txt);
					}
				}
				
				
				ProccesedText = txt;	
				label.text = ProccesedText;
			}
		}
	}
	/// <summary>
	/// Return the Processed Text that contain in the UILabelNews
	/// </summary>
	public string ProccesedText
	{
		// setting the Text value
		get {
			return mProccesedText;
		}
		set 
		{
			if (mProccesedText != value)
			{
				// assign the processed text to the label
				mProccesedText = value;
				label.text = mProccesedText;
				
				Vector3 tempPos;
				Vector3 labelSize;
				
				// calculate the beginning and end X-position based on the screen size
				tempPos = GuiCamera.WorldToScreenPoint(transform.position);
				labelSize = GuiCamera.WorldToScreenPoint(transform.position + transform.localToWorldMatrix.MultiplyVector(new Vector3(label.relativeSize.x, label.relativeSize.y, 0)));
				
				// Flips y to a top-down origin; the off-screen point is then converted back to
				// world space using that y.
				tempPos.y = Screen.height - tempPos.y;
				labelSize.y = Screen.height - labelSize.y;
				
				Vector2 Size = new Vector2(Mathf.Abs(tempPos.x - labelSize.x), Mathf.Abs(tempPos.y - labelSize.y));
				
				tempPos.x = -Size.x*0.55f;
				tempPos.y -= Size.y/2;
				labelSize = GuiCamera.ScreenToWorldPoint(tempPos);
				startPos = labelSize.x;
				
				tempPos.x = Screen.width + Size.x*0.55f;
				labelSize = GuiCamera.ScreenToWorldPoint(tempPos);
				endPos = labelSize.x;
				// World units per screen pixel, used to turn drag and scroll amounts in pixels
				// into movement.
				pixelSize = (GuiCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - GuiCamera.ScreenToWorldPoint(Vector3.zero).x)/Screen.width;
				if (Direction)
				{
					transform.position = new Vector3(startPos, transform.position.y, transform.position.z);
				}
				else
				{
					transform.position = new Vector3(endPos, transform.position.y, transform.position.z);
				}
				
				
				Set();
			}
		}
	}
	/// <summary>
	/// get or set the index of current line visible on screen
	/// </summary>
	
	public int lineIndex = 0;
	
	public int LineIndex
	{
		get { return lineIndex; }
		set 
		{ 
			lineIndex = value;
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
			
			Text = DownLoadedList[lineIndex];
		}
	}
	
	class NewsRespond
	{
		public string News;
		public int NextUpdate;
		public string Error;
	}
	
	/// <summary>
	/// updateTimer starts at the interval so the first download happens on the first frame.
	/// </summary>
	void Awake()
	{
		if (GuiCamera == null)
			GuiCamera = utiles.GetComponetInParent<Camera>(transform);
		
		updateTimer = updateInterval;
		
		if (label == null)
			Set();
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
		updateTimer = updateInterval;
		// Clears the flag because a coroutine stopped by disabling never reaches its own reset.
		downloadingNews = false;
		if (label == null)
		{
			Set();
		}
		if(label)
			label.enabled = true;
	}
	
	void OnDisable()
	{
		updateTimer = updateInterval;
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
	
	bool downloadingNews = false;
	private IEnumerator DownloadTheNews()
	{
		WWWForm form = new WWWForm();
		form.AddField("language", Translations.CurrentLanguage.ToString());
		form.AddField("bundle", GameConfig.bundleIdentifier);
		
		WWW www = RequestManager.Get(ConfigFile.InformationServer + "get_news.jsp", form);
		
		// Wait until done
		yield return www;
		
		if (www != null && www.isDone)
		{
			// failed to get the response
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError(ConfigFile.InformationServer + "get_news.jsp : " + www.error);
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
					DownLoadedText = www.text;
					try
					{
						NewsRespond reply	= LitJson.JsonMapper.ToObject<NewsRespond>(DownLoadedText);
						DownLoadedList 		= reply.News != null ? reply.News.Split('\n') : null;
						LineIndex = 0;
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
		downloadingNews = false;
			// Resetting the timer on success or failure spaces retries by updateInterval.
			updateTimer = 0;
	}
	
	private bool pressed;
	private float swipeVelocity;
	
	public void OnPress (bool isPressed) 
	{
		pressed = isPressed;
		mPressPos = Input.mousePosition;
	}
	
	public void OnSwipe(float velocity) 
	{
		// The swipe sign is flipped for the increasing-x direction so a swipe always acts against
		// the scroll direction.
		swipeVelocity = Direction ? -velocity : velocity;
	}
	private Vector2 mPressPos = Vector2.zero;
	private float pixelSize = 0.001f;
	float MoveStack = 0;
	/// <summary>
	/// Update is called once per frame
	/// Used to animate the label from right to left or left to right and check that the news are downloaded
	/// </summary>
	public void Update()
	{
		float velocity = 0;
		
		// While pressed, the label follows the pointer by pixelSize per pixel, and automatic
		// scrolling and polling stop.
		if (pressed)
		{
			// If the object should support dragging, move it accordingly
			transform.position += new Vector3((Input.mousePosition.x - mPressPos.x) * pixelSize, 0,0);
			
			mPressPos = Input.mousePosition;
			return;
		}
		
		if (Mathf.Abs(swipeVelocity) > 0.1f) 
		{
			
			// Swipe speed decays by 50 per second toward zero.
			swipeVelocity = Mathf.MoveTowards(swipeVelocity, 0, Time.deltaTime * 50);
			velocity = swipeVelocity * pixelSize;
		}
		
		// Movement builds up until it reaches stepSize pixels, then is applied in one step; with
		// stepSize 0 it moves every frame.
		MoveStack += pixelSize * Time.deltaTime * ScrollSpeed;
		if (Direction)
		{
			if (MoveStack > stepSize * pixelSize)
			{
				
				transform.position += new Vector3(MoveStack  + velocity, 0,0);
				if (transform.position.x < startPos)
				{
					transform.position = new Vector3(startPos, transform.position.y, transform.position.z);
											// A swipe that pushes the text back past its start
											// steps to the previous line and restarts from the far
											// side.
											if (Mathf.Abs(swipeVelocity) > 0.1f)
											{
												LineIndex --;
												transform.position = new Vector3(endPos, transform.position.y, transform.position.z);
											}
				}
				MoveStack = 0;
			}
			
			if (transform.position.x > endPos)
			{
				// The next line starts only after the text has stayed past the end for
				// timeToRestart seconds.
				outSideCounter += Time.deltaTime;
				if (outSideCounter > timeToRestart)
				{
					transform.position = new Vector3(startPos, transform.position.y, transform.position.z);
					LineIndex ++;
				}
			}
			else
			{
				outSideCounter = 0;
			}
		}
		else
		{
			if (MoveStack > stepSize * pixelSize)
			{
				
				transform.position -= new Vector3(MoveStack  + velocity, 0,0);
				if (transform.position.x > endPos)
				{
					transform.position = new Vector3(endPos, transform.position.y, transform.position.z);
											if (Mathf.Abs(swipeVelocity) > 0.1f)
											{
												LineIndex --;
												transform.position = new Vector3(startPos, transform.position.y, transform.position.z);
											}
				}
				MoveStack = 0;
			}
			
			if (transform.position.x < startPos)
			{
				outSideCounter += Time.deltaTime;
				if (outSideCounter > timeToRestart)
				{
					transform.position = new Vector3(endPos, transform.position.y, transform.position.z);
					LineIndex ++;
				}
			}
			else
			{
				outSideCounter = 0;
			}
		}
		
		
		if (!downloadingNews)
		{
			updateTimer += Time.deltaTime;
			if (updateTimer > updateInterval)
			{
				downloadingNews = true;
				StartCoroutine(DownloadTheNews());
			}
		}
	}
	
	public static void Refresh()
	{
		UILabelNews[] labels = FindObjectsOfType(typeof(UILabelNews)) as  UILabelNews[];
		for (int c = 0; c < labels.Length; c++)
			labels[c].Set();
	}
}
