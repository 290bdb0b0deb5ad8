using UnityEngine;

namespace TorvaRio.Utilities
{
	/// <summary>
	/// Colour helpers that work on red, green and blue alone and leave alpha to its owner.
	/// </summary>
	public static class ColorExtensions
	{
		public static bool RGBEquals(this Color color, Color other)
		{
			return color.r == other.r && color.g == other.g && color.b == other.b;
		}

		/// <summary>
		/// The same colour, fully opaque.
		/// </summary>
		public static Color ToRGB(this Color color)
		{
			return new Color(color.r, color.g, color.b);
		}

		/// <summary>
		/// Sets the renderer's red, green and blue and keeps its alpha.
		/// </summary>
		public static void SetColorRGB(this CanvasRenderer renderer, Color color)
		{
			renderer.SetColor(new Color(color.r, color.g, color.b, renderer.GetColor().a));
		}
	}
}
