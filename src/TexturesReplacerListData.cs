/*
 * Maps texture names to alternative names using a list asset loaded once from Resources.
 */
using UnityEngine;

public class TexturesReplacerListData : ScriptableObject
{
    public TextureSet[] textures = new TextureSet[0] { };

    [System.Serializable]
    public class TextureSet
    {
        public string textureName;
        public string alternativeName;
    }

    /// <summary>
    /// An instance in case this is accessed via code instead of through the property editor
    /// </summary>
    private static TexturesReplacerListData instance;
    
    private static string AssetName = "TexturesReplacerList";
    
    public static TexturesReplacerListData Instance
    {
        get 
        {
            // Loaded on first access. If the TexturesReplacerList asset is missing, an empty
            // in-memory instance is used, and lookups then return names unchanged.
            if(instance == null)
            {
                instance = Get();
            }
            
            return instance; 
        }
    }

    private static TexturesReplacerListData Get()
    {        
        TexturesReplacerListData result = Resources.Load(AssetName, typeof(TexturesReplacerListData)) as TexturesReplacerListData;
        if(result == null)
        {
            result = ScriptableObject.CreateInstance<TexturesReplacerListData>();
        }
        
        return result;
    }

    /// <summary>
    /// Matching ignores case and the first match wins. Null or empty input logs an error and
    /// returns an empty string. With no match the input comes back as given, so Wall with no entry
    /// returns Wall.
    /// </summary>
    public string getAlternativeTextureName(string textureName)
    {
        if (string.IsNullOrEmpty(textureName))
        {
            Debug.LogError("textureName is null");
            return string.Empty;
        }
        string nameLower = textureName.ToLower();
        foreach (TextureSet ts in textures)
        {
            if (ts.textureName.ToLower() == nameLower)
            {
                return ts.alternativeName;
            }
        }
        return textureName;
    }

    public static string GetAlternativeTextureName(string textureName)
    {
        return Instance.getAlternativeTextureName(textureName);
    }
}
