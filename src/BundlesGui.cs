/*
 * Reply and bundle data; BundleCarIcon.Setup reads BundleItem fields.
 */
using UnityEngine;
using LitJson;

public class BundleReply
{
	public BundleItem[] bundles;
	public string error;
}

public class BundleItem
{
	public string id;
	public string[] items;
	public bool available;
}
