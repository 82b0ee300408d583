/*
 * Converts System.Drawing images into encoded bytes, Base64 text and WPF bitmaps. Bytes and Base64
 * both come from Image.Save into a memory stream, with PNG as the default format. One WPF path
 * copies pixels through a native GDI bitmap handle; the other decodes a PNG stream into a frozen
 * BitmapImage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Brarovo.Framework.Common;
using Image = System.Drawing.Image;

namespace Brarovo.Common.Ui.Helpers
{
    public static class ImageExtensions
    {
        public static string ToBase64String(this Image image)
        {
            return ToBase64String(image, ImageFormat.Png);
        }

        public static string ToBase64String(this Image image, ImageFormat format)
        {
            // A null image yields an empty string instead of reaching Image.Save.
            return image != null ? Convert.ToBase64String(ToBytes(image, format)) : string.Empty;
        }

        public static byte[] ToBytes(this Image image)
        {
            return ToBytes(image, ImageFormat.Png);
        }

        public static byte[] ToBytes(this Image image, ImageFormat format)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, format);
                return stream.ToArray();
            }
        }

        public static BitmapSource ToBitmapSource(this Image source)
        {
            // Copying into a Bitmap lets any Image use the handle-based overload below.
            using(var bitmap = new Bitmap(source))
            {
                return ToBitmapSource(bitmap);
            }
        }

        public static BitmapSource ToBitmapSource(this Bitmap source)
        {
            BitmapSource result;

            // This GDI handle is released in the finally block whether conversion succeeds or not.
            var hBitmap = source.GetHbitmap();
            try
            {
                result = Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    IntPtr.Zero,
                    System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            catch (Win32Exception)
            {
                // Callers must expect null when the Win32 conversion fails.
                result = null;
            }
            finally
            {
                NativeMethods.DeleteObject(hBitmap);
            }

            return result;
        }

        public static BitmapImage ToBitmapImage(this Image source)
        {
            using(var ms = new MemoryStream())
            {
                source.Save(ms, ImageFormat.Png);
                // Save leaves the stream positioned at its end, so it is rewound before decoding.
                ms.Position = 0;

                var result = new BitmapImage();
                result.BeginInit();
                result.StreamSource = ms;
                // OnLoad decodes everything during EndInit, so the image outlives the stream's
                // disposal; Freeze then makes it usable from other threads.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.EndInit();
                result.Freeze();
                return result;
            }
        }
    }
}
