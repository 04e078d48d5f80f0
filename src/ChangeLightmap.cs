/*
 * Swaps scene lighting at start. It first switches the euro2016 grass children to night. Then, if
 * the scene has lightmaps, it replaces each slot's far lightmap with a texture loaded from
 * Resources by the name in newLightmap. It loads light probes and a cubemap the same way, stores
 * the cubemap in SceneParameters and makes every CubemapSetter reapply it.
 */
using UnityEngine;

public class ChangeLightmap : MonoBehaviour
{
    public string[] newLightmap;
    public string newProps;
	public string cubeMap;
	
	// Use this for initialization
	void Start () {
        Debug.LogError("Change light map ", gameObject);

		updateGrassInScene ();

        // The grass is switched before this check, so it changes even in a scene without
        // lightmaps.
        if ((LightmapSettings.lightmaps == null) || (LightmapSettings.lightmaps.Length < 1))
        {
            return;
        }
		for (int i = 0; i < newLightmap.Length; i++) {
			var newLightmapName = newLightmap [i];

	        // Entry i of newLightmap targets lightmap slot i, and an empty name leaves that slot
	        // unchanged.
	        if (!string.IsNullOrEmpty(newLightmapName))
	        {
	            Texture2D texture = Resources.Load<Texture2D>(newLightmapName);
	            if (texture != null)
	            {
	                LightmapData[] lightmapsData = LightmapSettings.lightmaps;
	                lightmapsData[i].lightmapFar = texture;
	                // The edited array is assigned back to LightmapSettings so that the new
	                // texture is used.
	                LightmapSettings.lightmaps = lightmapsData;
	            }
	            else
	            {
	                Debug.LogError("Unable to find " + newLightmapName, gameObject);
	            }
	        }
		}

        if (!string.IsNullOrEmpty(newProps))
        {
            LightProbes props = Resources.Load<LightProbes>(newProps);
            if (props != null)
            {
                LightmapSettings.lightProbes = props;
            }
        }

		if (!string.IsNullOrEmpty (cubeMap)) {
			var cmap = Resources.Load<Cubemap> (cubeMap);
			if(cmap != null){
				SceneParameters.Instance.cubmap = cmap;
				var maps = FindObjectsOfType<CubemapSetter>();
				foreach(var map in maps){
					map.AssignCubemap();
				}
			}
		}
    }

	void updateGrassInScene(){
		var evroScene = GameObject.Find ("euro2016");
		if (evroScene != null) {
			utiles.enableChildrenByName(evroScene.transform, true, "grass_night");
			utiles.enableChildrenByName(evroScene.transform, false, "grass_day");
		}
	}

	void OnEnable(){
	}
}
