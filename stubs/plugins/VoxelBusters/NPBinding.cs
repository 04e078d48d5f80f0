// Stands in for VoxelBusters Cross Platform Native Plugins (namespace VoxelBusters.NativePlugins): the sharing
// service HideGuiButton calls (NPBinding.Sharing.ShareImageAtPath). There is no share sheet here: a share is
// recorded (message and image path, when the image exists) so the host and tests can see what was shared.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public class Sharing
	{
		public class SharedItem
		{
			public string message;
			public string imagePath;
		}

		/// <summary>Everything shared so far, oldest first.</summary>
		public readonly List<SharedItem> Shared = new List<SharedItem>();

		/// <summary>Shares the image with the message; false (nothing shared) when the image file is missing.</summary>
		public bool ShareImageAtPath(string message, string imagePath)
		{
			if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath))
			{
				Debug.LogWarning("Sharing: no image at " + imagePath);
				return false;
			}
			Shared.Add(new SharedItem { message = message, imagePath = imagePath });
			Debug.Log("Sharing: shared " + imagePath + " with \"" + message + "\"");
			return true;
		}
	}

	public static class NPBinding
	{
		public static readonly Sharing Sharing = new Sharing();
	}
}
