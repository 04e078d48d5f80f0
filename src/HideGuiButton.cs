/*
 * Toggles a snapshot mode that hides the GUI under the GUIManager and Director objects, captures
 * the screen and shares it. OnClick deactivates four named buttons that are active and has toggle
 * disable every enabled, visible UI widget and box collider, recording each so the next OnClick
 * restores exactly those; it also flips the Director instance's SnapShotMode and shows the exit
 * collider. Update counts real time to fire the capture 0.1 s after entering and to start camera
 * auto-rotation after 5 s; Escape or destruction leave the mode.
 */
using UnityEngine;
using System.Collections;
using VoxelBusters.NativePlugins;
using Prime31;
using System;
using System.Collections.Generic;
using System.IO;

public class HideGuiButton : MonoBehaviour {
	/// <summary>
	/// Its object is hidden in Awake and shown only while the GUI is hidden, where
	/// OnColliderClicked leaves the mode.
	/// </summary>
	public Collider collider;
	GameObject guiObject;
	GameObject directorObject;
	Camera chatCamera;

	GameObject effectButton;
	GameObject smokeButton;
	GameObject slowButton;
	GameObject nosButton;

	/// <summary>
	/// Buttons this script deactivated, so leaving the mode reactivates only those.
	/// </summary>
	List<GameObject> activate = new List<GameObject>();

	bool hideToggled = false;

	float elapsed = 0;
	float oldTime = 0;
	
	/// <summary>
	/// Components disabled by toggle, held as object because they are of several types.
	/// </summary>
	List<object> hiddenGui = new List<object>();
	/// <summary>
	/// Seconds until capture; negative means none is pending.
	/// </summary>
	float takeSnapShotAfter = -1;


	void Awake()
	{
		collider.gameObject.SetActive(false);
	}

	void Start () {

		Debug.LogError("=========================== is this used ============================");
		GUIManager chatManager = GameObject.FindObjectOfType<GUIManager>() as GUIManager;
		if(chatManager != null){
			guiObject = chatManager.gameObject;
			if(ChatView.instance)
				chatCamera = ChatView.instance.chatCamera.GetComponent<Camera>();

			effectButton = utiles.findChildByName(guiObject,"EffectButton");
			smokeButton = utiles.findChildByName(guiObject,"SmokeButton");
			slowButton = utiles.findChildByName(guiObject,"Slow Button");
			nosButton = utiles.findChildByName(guiObject,"Nos Button");
		}

		Director director = GameObject.FindObjectOfType<Director>() as Director;
		if(director != null){
			directorObject = director.gameObject;
		}
	}

	void OnDestroy()
	{
		// Leaves snapshot mode first so the hidden GUI and buttons are restored.
		if(hideToggled)
			OnClick();
		if(Director.instance)
			Director.instance.AutoRotateCamera = false;
	}

	void toggle(GameObject root)
	{
		// Runs before hideToggled flips, so entering the mode turns the chat camera off and
		// leaving turns it on.
		if(chatCamera!=null)
			chatCamera.enabled = hideToggled;
		if(!hideToggled){
			// Only components both enabled and active in the hierarchy are recorded, so ones
			// already off stay off on restore.
			UITextureDynamic[] list = utiles.getAllComponents<UITextureDynamic>(root);
			foreach(UITextureDynamic t in list){
				if(t.enabled && t.gameObject.activeInHierarchy){
					hiddenGui.Add(t);
					t.enabled = false;
				}
			}

			UISprite[] list1 = utiles.getAllComponents<UISprite>(root);
			foreach(UISprite t in list1){
				if(t.enabled && t.gameObject.activeInHierarchy){
					hiddenGui.Add(t);
					t.enabled = false;
				}
			}

			UISlicedSprite[] list2 = utiles.getAllComponents<UISlicedSprite>(root);
			foreach(UISlicedSprite cs in list2){
				if(cs.enabled && cs.gameObject.activeInHierarchy){
					hiddenGui.Add(cs);
					cs.enabled = false;
				}
			}

			UILabelDynamic[] list3 = utiles.getAllComponents<UILabelDynamic>(root);
			foreach(UILabelDynamic ld in list3){
				if(ld.enabled && ld.gameObject.activeInHierarchy){
					hiddenGui.Add(ld);
					ld.enabled = false;
				}
			}

			UILabel[] list4 = utiles.getAllComponents<UILabel>(root);
			foreach(UILabel ld in list4){
				if(ld.enabled && ld.gameObject.activeInHierarchy){
					hiddenGui.Add(ld);
					ld.enabled = false;
				}
			}

			BoxCollider[] boxlist = utiles.getAllComponents<BoxCollider>(root);
			foreach(BoxCollider d in boxlist){
				if( d.enabled && d.gameObject.activeInHierarchy){
					hiddenGui.Add(d);
					d.enabled = false;
				}
			}

		}
		else
		{
			// Each entry is re-enabled through the first type it casts to.
			for(int i=0;i<hiddenGui.Count;i++)
			{
				UITextureDynamic t = hiddenGui[i] as UITextureDynamic;
				if(t!=null)
					t.enabled = true;
				else
				{
					UISprite s = hiddenGui[i] as UISprite;
					if(s!=null)
						s.enabled = true;
					else
					{
						UISlicedSprite cs = hiddenGui[i] as UISlicedSprite;
						if(cs != null)
							cs.enabled = true;
						else
						{
							UILabelDynamic ld = hiddenGui[i] as UILabelDynamic;
							if(ld != null)
								ld.enabled = true;
							else
							{
								UILabel l = hiddenGui[i] as UILabel;
								if(l != null)
									l.enabled = true;
								else
								{
									BoxCollider d = hiddenGui[i] as BoxCollider;
									if(d != null)
										d.enabled = true;
								}
							}
						}
					}
				}
			}
			// The first restore call re-enables entries from both roots and clears the list, so
			// the second call finds it empty.
			hiddenGui.Clear();
		}
	}

	void OnClick()
	{
		if(!hideToggled){
			activate.Clear();
			// these buttons will not be disabled unless they are active
			if(effectButton != null && effectButton.activeInHierarchy){
				activate.Add(effectButton);
				effectButton.SetActive(false);
			}
			if(smokeButton != null && smokeButton.activeInHierarchy){
				activate.Add(smokeButton);
				smokeButton.SetActive(false);
			}
			if(slowButton != null && slowButton.activeInHierarchy){
				activate.Add(slowButton);
				slowButton.SetActive(false);
			}
			if(nosButton != null && nosButton.activeInHierarchy){
				activate.Add(nosButton);
				nosButton.SetActive(false);
			}

		}else{
			for(int i=0;i<activate.Count;i++){
				if(activate[i] != null)
					activate[i].SetActive(true);
			}
			activate.Clear();
		}

		toggle(guiObject);
		toggle(directorObject);
		// Flipped after both toggle calls because toggle branches on the old state.
		hideToggled = !hideToggled;

		Director.instance.SnapShotMode = hideToggled;
		
		collider.gameObject.SetActive(hideToggled);

		elapsed = 0;
		// Restarting the clock makes elapsed and the next frame's dt count from this click.
		oldTime = Time.realtimeSinceStartup;
		
		Director.instance.AutoRotateCamera = false;
		
		if(hideToggled)
		{
			Debug.Log("------------Take snapshot--------------1");
			// Update counts this down with real time, so the capture comes on a later frame.
			takeSnapShotAfter = 0.1f;
		}

	}
	void takeSnapshot()
	{
			
		Debug.Log("------------Take snapshot--------------2");

		// The callback runs once the file is written: it saves the image to the device gallery and
		// shares it only if that save succeeded.
		StartCoroutine(
			saveScreenshotToSDCard( ( string imagePath ) =>
			{
			
				Debug.Log( "Screenshot taken and saved to: " + imagePath );
				bool didSave = EtceteraAndroid.saveImageToGallery( imagePath, "DubaiDriftSnap" );
				Debug.Log( "did save: " + didSave );
				if(didSave){
					NPBinding.Sharing.ShareImageAtPath("My awesome snap in Dubai Drift",imagePath);
				}
			}
			)
		);
	}
		IEnumerator saveScreenshotToSDCard( Action<string> completionHandler )
		{
		Debug.Log( "saveScreenshotToSDCard start" );

		// ReadPixels needs the frame's rendering finished, hence waiting for its end.
		yield return new WaitForEndOfFrame();
			
		Texture2D tex = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
		tex.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0, false );
		byte[] bytes = tex.EncodeToPNG();
		Destroy( tex );
			
			// Fixed file name, so each capture overwrites the previous one.
			string path = System.IO.Path.Combine( Application.persistentDataPath, "screenshot.jpg" );
			File.WriteAllBytes( path, bytes );

		Debug.Log( "saveScreenshotToSDCard done" );
		completionHandler(path);
		}

	void OnColliderClicked(){
		OnClick();
	}
	
	void Update(){
		
		// Unscaled real time keeps both timers running whatever Time.timeScale is.
		float t = Time.realtimeSinceStartup;
		float dt = t-oldTime;
		elapsed += dt;
		oldTime = t;
		
		if(takeSnapShotAfter >= 0){
			takeSnapShotAfter -= dt;
			if(takeSnapShotAfter <= 0){
				takeSnapShotAfter = -1;
				takeSnapshot();
			}
		}
		
		// After 5 s in the mode auto-rotation turns on once; OnClick and OnDestroy set it back
		// off.
		if(hideToggled && !Director.instance.AutoRotateCamera && elapsed > 5)
		{
			Director.instance.AutoRotateCamera = true;
		}
	}

	void LateUpdate(){
		// The back key leaves snapshot mode, after every Update has seen that it was on.
		if(hideToggled && Input.GetKeyDown(KeyCode.Escape)){
			OnClick();
		}
	}
}
