/*
 * Shows a frame rate on its NGUI label and survives scene loads. Each Update adds the real time
 * since the previous frame and counts the frame; once a second has gathered, it writes the count
 * and starts over. Clicking the label destroys the active NGUI label, texture, sprite and panel
 * components, keeping only this label and its own panel.
 */
using UnityEngine;

public class FPSNGUILabel : MonoBehaviour
{
	private float elapsed;
	private int fps;

	private UILabel nGuiLabel;
	float lastUpdateTime;
	
	// Use this for initialization
	void Start ()
	{
		nGuiLabel = GetComponent<UILabel>();
		
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
		if(lastUpdateTime > 0f){
			// Skipped on the very first frame, when there is no previous time yet.
			elapsed += Time.realtimeSinceStartup - lastUpdateTime;
		}
		
		lastUpdateTime = Time.realtimeSinceStartup;
		
		fps ++;
		
		// The count covers slightly more than one second, since elapsed only crosses 1 on the
		// frame after the second is reached.
		if(elapsed >= 1f)
		{
			elapsed = 0;
			nGuiLabel.text = fps.ToString("D");
			fps = 0;
		}
	}
	
	void OnClick()
	{
		UILabelDynamic[] Dynamics = FindObjectsOfType<UILabelDynamic>();
		for(int i = 0;i<Dynamics.Length;i++)
		{
			Destroy(Dynamics[i]);
		}
		
		UILabelAnimated[] Animateds = FindObjectsOfType<UILabelAnimated>();
		for(int i = 0;i<Animateds.Length;i++)
		{
			Destroy(Animateds[i]);
		}
		
		UILabel[] Labels = FindObjectsOfType<UILabel>();
		for(int i = 0;i<Labels.Length;i++)
		{
			if(Labels[i] != nGuiLabel)// keep ngui temp
			{
				Destroy(Labels[i]);
			}
		}
		
		UITextureDynamic[] TextureDynamics = FindObjectsOfType<UITextureDynamic>();
		for(int i = 0;i<TextureDynamics.Length;i++)
		{
			Destroy(TextureDynamics[i]);
		}
		
		UITexture[] Textures = FindObjectsOfType<UITexture>();
		for(int i = 0;i<Textures.Length;i++)
		{
			Destroy(Textures[i]);
		}
		
		UISprite[] Sprites = FindObjectsOfType<UISprite>();
		for(int i = 0;i<Sprites.Length;i++)
		{
			Destroy(Sprites[i]);
		}
		
		UIPanel[] Panels = FindObjectsOfType<UIPanel>();
		for(int i = 0;i<Panels.Length;i++)
		{
			if(Panels[i] != nGuiLabel.panel)
			{
				Destroy(Panels[i]);
			}
		}
	}
}
