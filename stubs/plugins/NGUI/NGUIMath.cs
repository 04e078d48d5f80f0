// Stands in for NGUI's NGUIMath, written from the game's calls: the conversion of a pixel rectangle (origin at
// the texture's top left) into texture coordinates (origin at the bottom left, 0..1).
using UnityEngine;

public static class NGUIMath
{
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		if (width == 0 || height == 0) return rect;
		return new Rect(rect.xMin / width, 1f - rect.yMax / height, rect.width / width, rect.height / height);
	}
}
