using UnityEngine;

public class atlasmaker : MonoBehaviour {
	public Texture2D[] textures = new Texture2D[0];
	/// <summary>
	/// Start replaces this texture, and OnGUI calls Start again if it is null.
	/// </summary>
	public Texture2D texture;
	// Use this for initialization
	void Start () {
		texture = new Texture2D(4096,4096);
		Debug.Log(texture.name);
		// Padding is 1 pixel, and the packed atlas is at most 3000 pixels on a side.
		texture.PackTextures(textures, 1, 3000);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnGUI (){
		if(texture ==null)
			Start();
		GUI.DrawTexture(new Rect(0,0,400,400),texture);
		GUI.Box(new Rect(0,0,400,400),texture.width+"  "+texture.height);
	}
}
