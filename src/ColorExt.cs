/*
 * Sets only the alpha of a UI Text or Image color to fully opaque or fully transparent, keeping
 * its RGB values.
 */
using UnityEngine;
using UnityEngine.UI;


public static class ColorExt
{
   public static void FullOpaque(this Text text)
	{
		// Color is a struct, so it is read into a local, changed and written back to take effect.
		var color = text.color;
		color.a = 1;
		text.color = color;
	}

	public static void FullTransparent(this Text text)
	{
		var color = text.color;
		color.a = 0;
		text.color = color;
	}

	public static void FullOpaque(this Image image)
	{
		var color = image.color;
		color.a = 1;
		image.color = color;
	}

	public static void FullTransparent(this Image image)
	{
		var color = image.color;
		color.a = 0;
		image.color = color;
	}
}
