using UnityEngine;

/// <summary>
/// Steps the texture offset through a sprite-sheet grid at framesPerSecond, and only while the
/// renderer is visible.
/// </summary>
public class AnimTextureUV : MonoBehaviour {
	
	//only support uvtil x
	public int totalFrames;
	public int uvAnimationTileX = 24; //Here you can place the number of columns of your sheet
	public int uvAnimationTileY = 1; //Here you can place the number of rows of your sheet
	public float framesPerSecond = 10.0f; //Here you can place the speed of your animation
	
	public int index = -1;
	private float lastTime;
	
	// Use this for initialization
	void Start () {
		totalFrames = uvAnimationTileX * uvAnimationTileY;
		lastTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		
		//UPDATE TEX
		float time = Time.time;
		float diff = time - lastTime;
		
		if (diff < 1.0f / framesPerSecond) {
			return;
		}
		
		lastTime = time;
		
		if (index < totalFrames) {
			index++;
		} else {
			index = 0;
		}

		// Size of every tile
		Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		
		//split into horizontal and vertical index
		float uIndex = index % uvAnimationTileX;
		// Integer division gives the row. With 24 columns, index 30 is column 6, row 1.
		float vIndex = index / uvAnimationTileX;
		
		// build offset
		// v coordinate is the bottom of the image in opengl so we need to invert.
		Vector2 offset = new Vector2 (uIndex * size.x, 1.0f - size.y - vIndex * size.y);
		
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale ("_MainTex", size);
	}

	private void reset(){
		index = 0;
		lastTime = Time.time;
		Debug.Log ("reset tex");
	}

	private void OnBecameVisible() {
		enabled = true;
	}
	
	/// <summary>
	/// Update stops offscreen. lastTime is kept, so the first visible frame advances at once.
	/// </summary>
	private void OnBecameInvisible() {
		enabled = false;
	}
}
