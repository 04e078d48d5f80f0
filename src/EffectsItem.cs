/*
 * A menu item that shows an effect's localised title and an icon cut from a 2×4 atlas. Clicking it
 * asks EffectsManager to enable the filter for this item. Child widgets are found by name if they
 * are not already assigned, and items marked iosOnly are hidden on Awake.
 */
using UnityEngine;

public class EffectsItem : IgnoreTimeScale{
	public int id = -1;
	public int group;
	
	public string title = string.Empty;
	public int atlasId;
	public UILabelDynamic label;
	public UITextureDynamic icon;
	public UITextureDynamic icon_d;
	public bool	iosOnly = false;

	void OnAwake() {
		if ( label == null)
		label = utiles.findChildByName<UILabelDynamic>(transform, "label", false);
		
		if ( icon == null)
		icon = utiles.findChildByName<UITextureDynamic>(transform, "icon", false);
		
		if ( icon_d == null)
		icon_d = utiles.findChildByName<UITextureDynamic>(transform, "icon_d", false);
				
	}
	void Awake(){
			OnAwake();
			// The item is deactivated right after the widget lookup, so the OnEnable refresh does
			// not run for it.
			if ( iosOnly )
			gameObject.SetActive(false);
					
	}
	
	
	/// <summary>
	/// The label and icon are refreshed every time the item becomes active.
	/// </summary>
	void OnEnable() {

		setInfo();
	}
	
	void OnClick(){
		if ( EffectsManager.instance != null){
			EffectsManager.instance.EnableFilter(this);
		}
	}	

	void setInfo(){
		label.TextKey = title;
		setUV(atlasId);
	}
	
	void setUV(int index){
		int col = index%2;
		int line = 3 - index/2;
		float w = 0.5f;
		float h = 0.25f;
		
		icon.uv.Clear();
		icon.uv.Add(new Vector2(col*w + w, line*h + h));
		icon.uv.Add(new Vector2(col*w + w, line*h));
		icon.uv.Add(new Vector2(col*w, line*h));
		icon.uv.Add(new Vector2(col*w, line*h + h));					
		icon.MarkAsChanged();	
	}
	
	/// <summary>
	/// Shows or hides the "icon_d" children to mark the selected state.
	/// </summary>
	public void Select( bool flag ){
		utiles.enableChildrenByName( transform, flag, "icon_d" );
	}
	

}
