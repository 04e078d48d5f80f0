/*
 * One search result, plus the state of downloading its image into a texture.
 */
using UnityEngine;

public class IMUserSearch
{
    public string id;
    public string name;
    public string country;
    public string imageUrl;

    public Texture2D image;
    public bool imageDownloaded;
    public bool imageDownloading;
}
