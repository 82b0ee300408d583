/*
 * Decodes a byte array into a frozen WPF BitmapImage. Null or empty input gives null, and any
 * exception thrown while decoding is logged and also gives null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Media.Imaging;
using log4net;
using Brarovo.Framework.Common;
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.Extensions
{
	public static class DrawingExtensions
	{
		[NotNull]
		private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(DrawingExtensions));

		[CanBeNull]
		public static BitmapImage ToBitmapImage(this byte[] source)
		{
			if (source == null || source.Length == 0)
				return null;

			try
			{
				BitmapImage bitmapImage = new BitmapImage();
				using (var stream = new MemoryStream(source))
				{
					bitmapImage.BeginInit();
					// OnLoad reads the whole image during EndInit, so the bitmap stays usable
					// after the using block disposes the stream.
					bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
					bitmapImage.StreamSource = stream;
					bitmapImage.EndInit();
					// Freezing lets the image be used from other threads.
					bitmapImage.Freeze();
					return bitmapImage;
				}
			}
			catch (Exception ex)
			{
				Log.Error($"Cannot convert bytes to image: {ex}");
				return null;
			}
		}
	}
}
