using UnityEngine;

/// <summary>
/// A car body part that wears the texture the player chose: on Start it takes the one saved
/// under prefKey (by default "(car name)_bodyTexture"), and doSet puts on another.
/// </summary>
public class SetTextureFromPlayerPref : MonoBehaviour
{
	public string prefKey;

	void Start ()
	{
		if (string.IsNullOrEmpty(prefKey))
			prefKey = transform.root.name.Replace("(Clone)", string.Empty) + "_bodyTexture";
		string saved = PlayerPrefsWrapper.GetString(prefKey, string.Empty);
		if (!string.IsNullOrEmpty(saved))
			doSet(saved);
	}

	public void doSet (string textureName)
	{
		if (renderer == null || string.IsNullOrEmpty(textureName))
			return;
		Texture2D tex = Resources.Load(TexturesReplacerListData.GetAlternativeTextureName(textureName), typeof(Texture2D)) as Texture2D;
		if (tex != null)
			renderer.material.mainTexture = tex;
	}
}
