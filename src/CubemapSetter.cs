using UnityEngine;

/// <summary>
/// Gives this object's material the scene's reflection cubemap (SceneParameters.Instance.cubmap),
/// on Start and again when the lightmap changer loads another one.
/// </summary>
public class CubemapSetter : MonoBehaviour
{
	public string property = "_Cube";

	void Start ()
	{
		AssignCubemap();
	}

	public void AssignCubemap ()
	{
		if (renderer == null || SceneParameters.Instance == null || SceneParameters.Instance.cubmap == null)
			return;
		renderer.material.SetTexture(property, SceneParameters.Instance.cubmap);
	}
}
