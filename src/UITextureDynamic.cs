/*
 * Loads a texture by file name from a theme- and resolution-specific Resources folder and shows it
 * on a UITexture on the same object, adding one when absent. Set builds the path, optionally
 * inserting the current language folder, and falls back to defaultFile when the main file fails to
 * load. When shareMaterial is on, it reuses one material per file name through a static cache.
 * SetTexture instead shows a Texture2D supplied in code and remembers it as an override, which
 * Set2 prefers and the File setter clears. OnEnable and OnDisable mirror the component's enabled
 * state onto the UITexture and drop the cached reference so it is fetched again.
 */
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode]
public class UITextureDynamic : MonoBehaviour
{
	/// <summary>
	/// Cast through int to UIWidget.Pivot, so member order must stay aligned with that enum.
	/// </summary>
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}
	
	public bool localize = false;
	
	[SerializeField]
	private string file;
	public string defaultFile = null;
	public string File
	{
		set
		{
			// An active override forces a reload even for the same name, so assigning File always
			// replaces a code-supplied texture; the override is cleared in both cases.
			if ((file != value) || overrideFile != null)
			{
				file = value;
				Set();
			}
			overrideFile = null;
		}

		get
		{
			return file;
		}
	}
	/// <summary>
	/// Cached UITexture; set to null on disable and destroy so that later calls look it up again.
	/// </summary>
	UITexture texture;
	string oldFile;
	
	[SerializeField]
	bool isVideo = false;


	Texture2D overrideFile;

	public Pivot pivot = Pivot.Center;

	[SerializeField]
	private Color color = Color.white;

    public Color TextureColor
    {
        set
        {
            if (color != value)
            {
                color = value;
                if (texture == null)
                {
                    texture = gameObject.GetComponent<UITexture>();
                    if (texture == null)
                    {
                        texture = gameObject.AddComponent<UITexture>();
                    }
                }
                texture.color = color;
            }
        }

        get
        {
            return color;
        }
    }

    public UITexture Texture
    {
        get
        {
            return texture;
        }
    }
	
	public bool IsVideo
	{
		set
		{
			isVideo = value;
		}
		
		get
		{
			return isVideo;
		}
	}
	
	/// <summary>
	/// Applied to the UITexture in Set; SetUV fills it with four tile corners.
	/// </summary>
	public List<Vector2> uv = new List<Vector2>();

    public bool shareMaterial = true;
    /// <summary>
    /// Static and keyed by file name alone, not the full path. The same name under another language
    /// or resolution therefore shares one material, whose mainTexture is overwritten by the latest
    /// load.
    /// </summary>
    private static Dictionary<string, Material> sharedMaterials = new Dictionary<string, Material>();

	// Use this for initialization
	void Awake () 
	{
		if (texture == null)
		{
			Set();
		}
		
	}
	
	public void Set2()
	{
		if (overrideFile != null)
		{
			SetTexture(overrideFile);
		}
		else
		{
			Set ();
		}
	}

	public void Set()
	{
		// The theme folder is fixed here; only the resolution folder comes from QualityManager.
		string theme = "theme1";
		string res = QualityManager.gui_theme_reselution;

		texture = gameObject.GetComponent<UITexture>();
		if (texture == null)
		{
			texture = gameObject.AddComponent<UITexture>();
		}
		
		
		// The UITexture follows this component's own enabled flag.
		texture.enabled = enabled;
		
		texture.pivot = (UIWidget.Pivot)(int)pivot;
		texture.color = color;
		texture.uv = uv;

		string tfile = theme + "/" + res + "/" + file;
		if (localize)
		{
			// Example: res "HD", language AR and file "icon" give "theme1/HD/AR/icon".
			tfile = theme + "/" + res + "/" + Translations.CurrentLanguage  + "/" + file;
		}
		
		Texture2D t = (Texture2D)Resources.Load(tfile, typeof(Texture2D));
		if (t != null)
		{
            // A cached material that reads as null, such as one already destroyed, is replaced by
            // a new one.
            if (shareMaterial  && sharedMaterials.ContainsKey(file) && sharedMaterials[file] != null)
            {
                texture.material = sharedMaterials[file];
            }
            else
            {
                Material m = new Material(Shader.Find("Unlit/Transparent Colored"));
                if (shareMaterial)
                {
                    sharedMaterials[file] = m;
                }
                texture.material = m;
            }
            texture.material.mainTexture = t;
		}
		else
		if (!string.IsNullOrEmpty(defaultFile))
		{
			// The default is tried only when it differs from file, and always without the language
			// folder.
			if (defaultFile != file)
			{
				tfile = theme + "/" + res + "/" + defaultFile;
				t = (Texture2D)Resources.Load(tfile, typeof(Texture2D));
				if (t != null)
				{
                    if (shareMaterial && sharedMaterials.ContainsKey(defaultFile) && sharedMaterials[defaultFile] != null)
                    {
                        texture.material = sharedMaterials[defaultFile];
                    }
                    else
                    {
                        Material m = new Material(Shader.Find("Unlit/Transparent Colored"));
                        if (shareMaterial)
                        {
                            sharedMaterials[defaultFile] = m;
                        }
                        texture.material = m;
                    }
                    texture.material.mainTexture = t;
				}
			}
		}
		else
		if (texture)
		{
			texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		}

		
		oldFile = file;
	}

    public void SetVideoSize(int width, int height)
    {
        // A zero width would divide by zero, so the scale is left as is. Otherwise x is kept and y
        // follows the aspect ratio: x 2 with 1920×1080 gives y 1.125.
        if (width != 0)
        {
            Vector3 scale = transform.localScale;
            scale.y = (scale.x * height) / width;

            transform.localScale = scale;
        }
    }

    public void SetMaterial(Material m)
    {
        // Uses the cached UITexture if present but does not store a component it finds or adds.
        UITexture ut = texture != null ? texture : gameObject.GetComponent<UITexture>();
        if (ut == null)
        {
            ut = gameObject.AddComponent<UITexture>();
        }
        ut.material = m;
    }

	public void SetTexture(Texture2D t)
	{
		overrideFile = t;
		texture = gameObject.GetComponent<UITexture>();
		if (texture == null)
		{
			texture = gameObject.AddComponent<UITexture>();
		}

		texture.enabled = enabled;

        texture.pivot = (UIWidget.Pivot)(int)pivot;
        texture.color = color;
		
		// A null texture also clears the override, so Set2 then falls back to Set.
		if (t != null)
		{
			// An existing material is kept and only its mainTexture swapped. If it came from the
			// shared cache, every user of that material shows the new texture.
			if (texture.material == null)
			{
				texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
			texture.material.mainTexture = t;
		}
		
		oldFile = file;
	}

	public void MarkAsChanged()
	{
		if (texture)
		{
			texture.MarkAsChanged();
		}
	}

    void Start()
    {

    }

    /// <summary>
    /// Sets the UV coordinates to one tile of a grid.
    /// </summary>
    /// <param name="index">Tile index.</param>
    /// <param name="columns">Max columns.</param>
    /// <param name="rows">Max rows.</param>
    public void SetUV(int index, int columns = 8, int rows = 16)
    {
        // Rows count down from the top. Example: index 10 on 8×16 gives column 2 and row 14, so u
        // spans 0.25–0.375 and v spans 0.875–0.9375.
        int column = index % columns;
        int row = rows - 1 - (int)(index / columns);

        float tileWidth = 1.000f / columns;
        float tileHeight = 1.000f / rows;
        uv.Clear();
        // Corners go top-right, bottom-right, bottom-left, top-left.
        uv.Add(new Vector2(column * tileWidth + tileWidth, row * tileHeight + tileHeight));
        uv.Add(new Vector2(column * tileWidth + tileWidth, row * tileHeight));
        uv.Add(new Vector2(column * tileWidth, row * tileHeight));
        uv.Add(new Vector2(column * tileWidth, row * tileHeight + tileHeight));
        MarkAsChanged();
    }

	void OnEnable()
	{
		if (texture == null)
		{
			Set2();
		}

        if (texture)
        {
            texture.enabled = true;
        }

        // Also enables whatever UITexture GetComponent finds, in case the cached reference is
        // still null.
        UITexture t = GetComponent<UITexture>();
        if (t)
        {
            t.enabled = true;
        }

	}
	
	void OnDisable()
	{
		if (texture)
		{
			texture.enabled = false;
		}
                
        // Dropping the reference makes OnEnable run Set2 again and reload the texture.
        texture = null;

        UITexture t = GetComponent<UITexture>();
        if (t)
        {
            t.enabled = false;
        }
	}

    void OnDestroy()
    {    
        texture = null;
    }

    /// <summary>
    /// Setting enabled runs OnDisable or OnEnable, which may null the cached texture; the lookup
    /// below fetches it again before toggling it.
    /// </summary>
    public void SetEnabled(bool state)
    {
        enabled = state;
       
        if (texture == null)
        {
            texture = gameObject.GetComponent<UITexture>();
        }

        if (texture)
        {
            texture.enabled = state;
        }
    }

}
