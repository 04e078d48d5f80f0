/*
 * Toggles a snapshot mode for the object named GarageIcon and the DirectorGarage object: OnClick
 * has toggle disable every enabled, visible UI widget and box collider under them, recording each
 * so the next OnClick re-enables exactly those, then flips DirectorGarage's SnapShotMode and shows
 * the exit collider. Update counts real time and fires the capture 0.1 s after entering; the
 * capture is written under the persistent data path and then saved to the device gallery.
 * Destroying the component while in the mode restores the GUI first.
 */
using UnityEngine;
using System.Collections;
using VoxelBusters.NativePlugins;
using Prime31;
using System;
using System.Collections.Generic;
using System.IO;

public class HideGuiButton1 : MonoBehaviour {
	/// <summary>
	/// Hidden in Awake and active only during snapshot mode, where OnColliderClicked leaves it.
	/// </summary>
	public Collider collider;
	GameObject guiObject;
	GameObject directorObject;
	
	bool hideToggled = false;
	
	float elapsed = 0;
	float oldTime = 0;
	
	List<object> hiddenGui = new List<object>();
	/// <summary>
	/// Seconds until capture; negative means none pending.
	/// </summary>
	float takeSnapShotAfter = -1;
	
	
	void Awake()
	{
		collider.gameObject.SetActive(false);
	}
	
	void Start () {
		
		// Null when no such object exists; toggle then skips it.
		guiObject = GameObject.Find("GarageIcon");
		
		DirectorGarage director = GameObject.FindObjectOfType<DirectorGarage>() as DirectorGarage;
		if(director != null){
			directorObject = director.gameObject;
		}
	}
	
	void OnDestroy()
	{
		if(hideToggled)
			OnClick();
	}
	
	void toggle(GameObject root)
	{
		// A missing root is skipped, so the other root is still toggled.
		if(root == null)
			return;
		
		// Records only enabled components active in the hierarchy, so ones already off stay off
		// after restoring.
		if(!hideToggled){
			UITextureDynamic[] list = utiles.getAllComponents<UITextureDynamic>(root);
			foreach(UITextureDynamic t in list){
				if(t.enabled	&& t.gameObject.activeInHierarchy){
					hiddenGui.Add(t);
					t.enabled = false;
				}
			}
			
			UISprite[] list1 = utiles.getAllComponents<UISprite>(root);
			foreach(UISprite t in list1){
				if(t.enabled	 && t.gameObject.activeInHierarchy){
					hiddenGui.Add(t);
					t.enabled = false;
				}
			}
			
			UISlicedSprite[] list2 = utiles.getAllComponents<UISlicedSprite>(root);
			foreach(UISlicedSprite cs in list2){
				if(cs.enabled	 && cs.gameObject.activeInHierarchy){
					hiddenGui.Add(cs);
					cs.enabled = false;
				}
			}
			
			UILabelDynamic[] list3 = utiles.getAllComponents<UILabelDynamic>(root);
			foreach(UILabelDynamic ld in list3){
				if(ld.enabled	 && ld.gameObject.activeInHierarchy){
					hiddenGui.Add(ld);
					ld.enabled = false;
				}
			}
			
			UILabel[] list4 = utiles.getAllComponents<UILabel>(root);
			foreach(UILabel ld in list4){
				if(ld.enabled	 && ld.gameObject.activeInHierarchy){
					hiddenGui.Add(ld);
					ld.enabled = false;
				}
			}
			
			BoxCollider[] boxlist = utiles.getAllComponents<BoxCollider>(root);
			
			foreach(BoxCollider d in boxlist){
				if( d.enabled	 && d.gameObject.activeInHierarchy){
					hiddenGui.Add(d);
					d.enabled = false;
				}
			}
			
		}
		else
		{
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
			// Restoring during the first toggle call re-enables entries from both roots, leaving
			// the list empty for the second.
			hiddenGui.Clear();
		}
	}
	
	void OnClick()
	{
		
		toggle(guiObject);
		toggle(directorObject);
		// Flipped after toggling since toggle reads the old state.
		hideToggled = !hideToggled;
		
		DirectorGarage.instance.SnapShotMode = hideToggled;
		
		collider.gameObject.SetActive(hideToggled);
		
		elapsed = 0;
		// Makes the next frame's dt, and so the countdown, start from this click.
		oldTime = Time.realtimeSinceStartup;
		
		if(hideToggled)
		{
			Debug.Log("------------Take snapshot--------------1");
			takeSnapShotAfter = 0.1f;
		}
		
	}
	void takeSnapshot()
	{
		
		Debug.Log("------------Take snapshot--------------2");
		
		StartCoroutine(
			saveScreenshotToSDCard( ( string imagePath ) =>
		                       {
			
			Debug.Log( "Screenshot taken and saved to: " + imagePath );
			bool didSave = EtceteraAndroid.saveImageToGallery( imagePath, "DubaiDriftSnap" );
			Debug.Log( "did save: " + didSave );
			
		}
		                       )
		                       );
	}
	IEnumerator saveScreenshotToSDCard( Action<string> completionHandler )
	{
		Debug.Log( "saveScreenshotToSDCard start" );
		
		// Waits until the frame has rendered so ReadPixels reads the finished image.
		yield return new WaitForEndOfFrame();
		
		Texture2D tex = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
		tex.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0, false );
		byte[] bytes = tex.EncodeToPNG();
		Destroy( tex );
		
		// A fixed name, so every capture replaces the last.
		string path = System.IO.Path.Combine( Application.persistentDataPath, "screenshot.jpg" );
		File.WriteAllBytes( path, bytes );
		
		Debug.Log( "saveScreenshotToSDCard done" );
		completionHandler(path);
	}
	
	void OnColliderClicked(){
		OnClick();
	}
	
	void Update(){
		
		float t = Time.realtimeSinceStartup;
		float dt = t-oldTime;
		elapsed += dt;
		oldTime = t;
		
		// Counted down with realtimeSinceStartup, independent of Time.timeScale.
		if(takeSnapShotAfter >= 0){
			takeSnapShotAfter -= dt;
			if(takeSnapShotAfter <= 0){
				takeSnapShotAfter = -1;
				takeSnapshot();
			}
		}
		
	}
}
