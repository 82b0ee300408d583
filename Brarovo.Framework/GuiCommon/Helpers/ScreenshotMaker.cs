/*
 * Captures the screen area given by bounds into a new bitmap of the same size, which the caller
 * then owns and must dispose.
 */
using System.Drawing;

namespace Brarovo.Framework.GuiCommon.Helpers
{
	public static class ScreenshotMaker
	{
		public static Bitmap GetCurrentBitmap(Rectangle bounds)
		{
			var bitmap = new Bitmap(bounds.Width, bounds.Height);
			using (var graphics = Graphics.FromImage(bitmap))
			{
				graphics.CopyFromScreen(new Point(bounds.Left, bounds.Top), Point.Empty, bounds.Size);
			}
			return bitmap;
		}
	}
}
