/*
 * Switches the screen into a snapshot mode that hides the on-screen UI, captures the screen and
 * saves the image to the device gallery, then switches back on a second click, on Escape or when
 * the object is destroyed. OnClick drives both directions. It calls toggle on the GUIManager and
 * WatcherGui roots found in Start, flips hideToggled, and arms a short capture timer. Update
 * counts real time, runs takeSnapshot when that timer runs out, and turns on camera auto-rotation
 * after five seconds in snapshot mode. toggle must run before hideToggled flips, because it reads
 * the flag to choose between hiding and restoring.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Prime31;


public class HideGuiButtonWatcher : MonoBehaviour {
		
	/// <summary>
	/// Full-screen catch collider whose object is active only while the UI is hidden; OnClick sets
	/// its active state from hideToggled.
	/// </summary>
	public Collider collider;
	/// <summary>
	/// Components disabled by the last hide pass, kept as object because several unrelated
	/// component types share this one list; emptied once they are re-enabled.
	/// </summary>
	List<object>          hiddenGui = new List<object>();
	GameObject			  guiObject;
	GameObject		      directorObject;
	Camera chatCamera;
	/// <summary>
	/// True while the UI is hidden; OnClick flips it only after both toggle calls have run.
	/// </summary>
	bool 			      hideToggled = false;	
	/// <summary>
	/// Real-time seconds since the last OnClick, summed in Update from realtimeSinceStartup so it
	/// keeps counting even when Time.timeScale is zero.
	/// </summary>
	float				  elapsed;
	float 				  oldTime;
	
	// Use this for initialization.
	void Awake() 
	{
		// Disable the collider until the button has been set to active.
		collider.gameObject.SetActive(false);
	
	}
	
	/// <summary>
	/// Looks up both UI roots once, and either may stay null; the chat camera is looked up only
	/// when a GUIManager exists.
	/// </summary>
	void Start () 
	{
		// Find the GameObject containing the UI we want to hide.
		GUIManager gui = GameObject.FindObjectOfType(typeof(GUIManager)) as GUIManager;
		if (gui != null) {

			guiObject = gui.gameObject;
	
			if (ChatView.instance) {
				chatCamera = ChatView.instance.chatCamera.camera;
			}
		} 
		
		WatcherGui directorGui = GameObject.FindObjectOfType(typeof(WatcherGui)) as WatcherGui;
		if (directorGui != null) {
			
			directorObject = directorGui.gameObject ;
		} 
	}
	
	/// <summary>
	/// Leaves snapshot mode through OnClick, so the widgets, SnapShotMode and the collider are all
	/// put back before the object goes away.
	/// </summary>
	void OnDestroy() {
		
		if (hideToggled) {
			// make sure we restore the UI when leaving.
			OnClick();
		}
		
		if (WatcherGui.instance)
			WatcherGui.instance.AutoRotateCamera = false;
		
	}	
	
	/// <summary>
	/// Hides when hideToggled is still false and restores when it is true, so it must be called
	/// before OnClick flips the flag.
	/// </summary>
	void toggle(GameObject root) {
	
		// The chat camera is turned off on the hide pass and back on on the restore pass.
		if (chatCamera != null) {
			chatCamera.enabled = hideToggled;
		}
		
		if (!hideToggled) {
			
			// Only components that are enabled and in an active hierarchy are recorded, so widgets
			// that were already hidden stay hidden when the UI comes back; the same check runs for
			// each of the six component types.
			UITextureDynamic[] uitest = utiles.getAllComponents<UITextureDynamic>(root);
			foreach (UITextureDynamic ut in uitest) {
				
				if (ut.enabled && ut.gameObject.activeInHierarchy) {
					hiddenGui.Add(ut);
					ut.enabled = false;
				}
			}
			UISprite[] uispr = utiles.getAllComponents<UISprite>(root);
			foreach (UISprite us in uispr) {
				
				if (us.enabled && us.gameObject.activeInHierarchy) {
					hiddenGui.Add(us);
					us.enabled = false;
				}
			}
			UISlicedSprite[] uispr2 = utiles.getAllComponents<UISlicedSprite>(root);
			foreach (UISlicedSprite us in uispr2) {
				
				if (us.enabled && us.gameObject.activeInHierarchy ) {
					hiddenGui.Add(us);
					us.enabled = false;
				}
			}
			UILabelDynamic[] uilabeldyn = utiles.getAllComponents<UILabelDynamic>(root);
			foreach (UILabelDynamic ulab in uilabeldyn) {
				
				if (ulab.enabled && ulab.gameObject.activeInHierarchy ) {
					hiddenGui.Add(ulab);
					ulab.enabled = false;
				}
			}
			UILabel[] uilabelst = utiles.getAllComponents<UILabel>(root);
			foreach (UILabel ulab in uilabelst) {
				
				if (ulab.enabled && ulab.gameObject.activeInHierarchy ) {
					hiddenGui.Add(ulab);
					ulab.enabled = false;
				}
			}			
			// Colliders under the root are recorded and disabled along with the widgets.
			BoxCollider[] boxColliders = utiles.getAllComponents<BoxCollider>(root);
			foreach (BoxCollider boxCollider in boxColliders) {
				
				if (boxCollider.enabled && boxCollider.gameObject.activeInHierarchy ) {
					hiddenGui.Add(boxCollider);
					boxCollider.enabled = false;
				}
			}
		}
		else {
			
			// Each entry is re-enabled through whichever cast matches. Both roots share the list,
			// so on restore the first toggle call re-enables everything and clears it, and the
			// second call finds it empty.
			for (int i = 0; i < hiddenGui.Count; i++) {
				
				UITextureDynamic ut = hiddenGui[i] as UITextureDynamic;
				if (ut != null) {
					ut.enabled = true;
				} else {
					
					UISprite us = hiddenGui[i] as UISprite;
					if (us != null) {
						us.enabled = true;
					} else {
						UISlicedSprite uss = hiddenGui[i] as UISlicedSprite;
						if (uss != null) {
							uss.enabled = true;
						} else {
							
							UILabelDynamic ulabdyn = hiddenGui[i] as UILabelDynamic;
							if (ulabdyn != null) {
								ulabdyn.enabled = true;
							} else {
								
								UILabel ulab = hiddenGui[i] as UILabel;
								if (ulab != null) {
									ulab.enabled = true;
								} else {
									
									BoxCollider boxCollider = hiddenGui[i] as BoxCollider;
									if (boxCollider != null) {
										boxCollider.enabled = true;
									}
								}
							}
						}
					}
				}
			}
			
			hiddenGui.Clear();
		}
	}
	
	/// <summary>
	/// Logs the path, copies the image at imagePath into the device gallery, and sends the result
	/// only to the log.
	/// </summary>
	static void SaveScreenshotToGallery(string imagePath) {
			
			Debug.Log("Screenshot taken and saved to: " + imagePath);
			bool didSave = EtceteraAndroid.saveImageToGallery(imagePath, "DubaiDriftSnap");
			Debug.Log("did save: " + didSave);			
	}
	
	/// <summary>
	/// With hideToggled false, both roots are hidden and the flag becomes true; a second click
	/// restores them and sets it back to false.
	/// </summary>
	void OnClick () {
		
		toggle(guiObject);
		toggle(directorObject);
		hideToggled = !hideToggled;
		
		WatcherGui.instance.SnapShotMode = hideToggled;
		
		collider.gameObject.SetActive(hideToggled);
		
		// Resetting the clock here makes the five-second auto-rotate delay in Update count from
		// this click.
		elapsed = 0;
		oldTime = Time.realtimeSinceStartup;
		
		WatcherGui.instance.AutoRotateCamera = false;
		
		if (hideToggled) {
			Debug.Log("------------Take snapshot--------------1");
			// Arms a capture about 0.1 s of real time later, so it happens on a later frame, after
			// the widgets have been disabled.
			takeSnapShotAfter = 0.1f;
		}
		
	}
	
	/// <summary>
	/// Runs the capture as a coroutine and passes the written file's path on to the gallery save.
	/// </summary>
	void takeSnapshot() {
		
		Debug.Log("------------Take snapshot--------------2");
		StartCoroutine(saveScreenshotToSDCard((imagePath) =>
		{
			Debug.Log("Screenshot taken and saved to: " + imagePath);
			bool didSave = EtceteraAndroid.saveImageToGallery(imagePath, "DubaiDriftSnap");
			Debug.Log("did save: " + didSave);			
		}));
	}
	
	/// <summary>
	/// Waits for the end of the frame so rendering is finished before ReadPixels copies the whole
	/// screen into an RGB texture; the texture is destroyed once its PNG bytes exist.
	/// </summary>
	private IEnumerator saveScreenshotToSDCard(System.Action<string> completionHandler)
	{
		Debug.Log("saveScreenshotToSDCard start");
		yield return new WaitForEndOfFrame();
		var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
		var bytes = tex.EncodeToPNG();
		UnityEngine.Object.Destroy(tex);
		
		
		// our screenshot will be saved in the Application.persistentDataPath which is the only location that is writable on iOS.
		var path = System.IO.Path.Combine( Application.persistentDataPath, "screenshot.jpg" );
		// The file name is fixed, so each capture overwrites the previous file.
		File.WriteAllBytes(path, bytes);
		Debug.Log("saveScreenshotToSDCard done");
		completionHandler(path);
	}
	
	void OnColliderClicked ()  
	{ 
		OnClick();
	}
	
	/// <summary>
	/// Real-time seconds left before a pending capture; any negative value means nothing is
	/// pending.
	/// </summary>
	float takeSnapShotAfter = -1;
	void Update () 
	{
		// dt comes from real time, not Time.deltaTime, so both timers advance even while the game
		// runs with timeScale zero.
		float now = Time.realtimeSinceStartup;
		float dt = now - oldTime;
		elapsed += dt;
		oldTime = now;
		
		if (takeSnapShotAfter >= 0) {
			takeSnapShotAfter -= dt;
			// Set back to -1 before capturing, so each arm produces exactly one capture.
			if (takeSnapShotAfter <= 0) {
				takeSnapShotAfter = -1;
				takeSnapshot();
			}
		}
		
		// After more than five seconds in snapshot mode, auto-rotation is switched on once;
		// OnClick switches it off again.
		if (hideToggled && !WatcherGui.instance.AutoRotateCamera &&
			elapsed > 5) {
			WatcherGui.instance.AutoRotateCamera = true;
		}

		// Escape leaves snapshot mode only while the UI is hidden; on Android the back key arrives
		// as Escape.
		if (hideToggled && Input.GetKeyDown(KeyCode.Escape))
		{
			OnClick();
		}
		
	}
}
