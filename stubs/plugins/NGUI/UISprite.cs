// Stands in for NGUI's UISprite and UISlicedSprite, written from the game's calls: a sprite keeps the name of the
// atlas sprite it shows; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;

	public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; mChanged = true; } } }
}

public class UISlicedSprite : UISprite
{
}
