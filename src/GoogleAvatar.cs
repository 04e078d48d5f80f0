using UnityEngine;

/// <summary>
/// The signed-in player's avatar picture (the default profile picture after signing out).
/// </summary>
public static class GoogleAvatar
{
	public static Texture2D image;
}
