/*
 * Handles one selectable effect in a preview: pressing or dragging holds back camera rotation, and
 * selecting stores the effect name and passes it to the scene's BuyEffect.
 */
using UnityEngine;

public class EffectButton : MonoBehaviour {
	
	public EffectButton Left;
	public EffectButton Right;
	
	private progressBarGUI ppg;
	
	private CameraRotate r;
	
	/// <summary>
	/// Shared by every EffectButton; OnDestroy on any of them clears it, so the next use finds it
	/// again.
	/// </summary>
	private static BuyEffect buyButton;
	
	public  string effect;
		
	void Start()
	{

		if(ppg== null)
			ppg = GetComponent<progressBarGUI>();

		if(buyButton == null)
			buyButton = FindObjectOfType(typeof(BuyEffect)) as BuyEffect;
	}
	
	private void OnPress(bool pressed)
	{

		if (pressed) {
			if (r == null)
				r = FindObjectOfType (typeof(CameraRotate)) as CameraRotate;

			if (r == null)
				return;

			// Only raises the value to 0.2 and never lowers a larger value already set.
			if (r.DisableRotating < 0.2f)
				r.DisableRotating = 0.2f;
		}

	}
	private void  OnSelectItem() 
	{	
		if(ppg == null)
			ppg = GetComponent<progressBarGUI>();
		
		EncryptedPlayerPrefs.SetString("EffectPrefab", effect); 

		if(buyButton == null)
			buyButton = FindObjectOfType(typeof(BuyEffect)) as BuyEffect;

        buyButton.SetEffect(effect);
    }
	
	void OnDrag(Vector2 delta)
	{
		
		if (r == null)
			r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		
		if (r == null)
			return;
		
		if (r.DisableRotating < 0.1f)
			r.DisableRotating = 0.1f;
	}
   

    private void OnDestroy()
    {
        buyButton= null;
    }
	
}
