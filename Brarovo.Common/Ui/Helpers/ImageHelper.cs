/*
 * Builds black-and-white raster images for printing from barcode, QR-code and Base64 image
 * elements, and computes the pixel sizes those elements will take. Barcodes and QR codes are
 * encoded by ZXing into a BitMatrix and wrapped in a MonoImage whose pixel delegate reads that
 * matrix. The result can then be aligned inside a wider print area. Base64 images are decoded with
 * System.Drawing, optionally scaled by Resize, cut to the content area by Clip, then thresholded
 * to black and white or re-encoded as PNG or JPEG bytes. ImageToByteArray packs a MonoImage into
 * bit rows, and GetImageInfo reports size, MIME type and whether the image passes colour and
 * brightness thresholds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Image;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace Brarovo.Common.Ui.Helpers
{
	/// <summary>
	/// Holds no instance state: the logic is in static methods, and the explicit interface members
	/// below forward to them, so callers can use either the statics or an instance through
	/// IImageHelper and IImageResizer.
	/// </summary>
	public class ImageHelper : IImageHelper, IImageResizer
	{
		/// <summary>
		/// One logger shared by every static method here, used to report height clamping, resizing,
		/// clipping and unexpected pixel formats.
		/// </summary>
		private static ILog Log { get; } = LogManager.GetLogger(typeof(ImageHelper));
	
		#region Barcodes and QR codes
	
		/// <summary>
		/// Вычисляет ширину штрих-кода EAN-13 в 113 модулей, для встраивания в чек; вычисляет высоту исходя из <see cref="BarcodeElement.HeightRatio"/>.
		/// Если высота превышает <see cref="byte.MaxValue"/>, то устанавливает её в <see cref="byte.MaxValue"/>.
		/// </summary>
		/// <param name="moduleWidth">Ширина одного бара в пикселах.</param>
		public static ElementMetrics CalcEan13BarcodeSize( BarcodeElement barcodeElement, int moduleWidth = 3 )
		{
			// The width is fixed at 113 modules times the module width; with the default of 3 this
			// is 339 pixels.
			var width = 113 * moduleWidth;
			// The height scales with the width, so a HeightRatio of 0.5 at module width 3 gives
			// 169.5.
			var height = (width * barcodeElement.HeightRatio);
			// Printer height is limited to one byte, so anything above 255 is clamped rather than
			// rejected; a ratio of 1 at module width 3 gives 339 and is cut to 255.
			if( height > byte.MaxValue )
			{
				Log.Warn( $"Barcode height of {height} exceededs the maximum value of {byte.MaxValue}. " +
					$"The height has been trimmed to {byte.MaxValue}" );

				return new ElementMetrics( width, byte.MaxValue );
			}
			// The cast drops the fraction, so 169.5 becomes 169.
			return new ElementMetrics( width, (byte)height );
		}

		public static ElementMetrics CalcEan13BarcodeSizeWithHri( BarcodeElement barcodeElement,
			int font0Height, int moduleWidth = 3 )
		{ 
			// The human-readable line is added below the bars only when IsHri is set, using the
			// caller-supplied height of font 0; otherwise the bare barcode size is returned
			// unchanged.
			var barcodeMetrics = CalcEan13BarcodeSize( barcodeElement, moduleWidth );
			return barcodeElement.IsHri ? barcodeMetrics.AddHeight( font0Height ) : barcodeMetrics;
		}
	
		///<summary>Создает битмап с одномерным штрих-кодом.</summary>
		///<param name="barcodeElement">Параметры штрих-кода для заполнения.</param>
		///<param name="destWidth">Ширина области отрисовки для выравнивания.</param>
		public static MonoImage CreateBarcodeImageFromElement( BarcodeElement barcodeElement,
			int? destWidth, int moduleWidth )
		{
			// Only EAN-13 is encoded here, matching the size computed by CalcEan13BarcodeSize.
			var writer = new BarcodeWriter { Format = BarcodeFormat.EAN_13 };
			var elementMetrics = CalcEan13BarcodeSize( barcodeElement, moduleWidth );
			// PureBarcode is true when no human-readable text is wanted, so ZXing draws only bars;
			// with HRI on, the digits are drawn inside the same Width and Height instead of adding
			// height.
			var options = new EncodingOptions
			{
				Width = elementMetrics.Width,
				Height = elementMetrics.Height,
				PureBarcode = !barcodeElement.IsHri
			};
			writer.Options = options;
			// An invalid or wrongly sized EAN-13 string makes the encoder throw here, and this
			// method does not catch it.
			var barcode = writer.Encode( barcodeElement.Barcode );

			// Without a destination width the barcode is returned at its own size; with one,
			// AlignHorizontally pads or crops it to that width by the element's Align value.
			if( !destWidth.HasValue )
				return new MonoImage( barcode.Width, barcode.Height, ( x, y ) => barcode[x, y] );
			else
				return AlignHorizontally( new MonoImage( barcode.Width, barcode.Height, ( x, y ) => barcode[x, y] ), destWidth.Value, barcodeElement.Align );
		}
	
		/// <summary>Создает битмап с изображением двухмерного штрих-кода.</summary>
		///<param name="qrCodeElement">Параметры штрих-кода для заполнения.</param>
		///<param name="size">Необходимый размер картинки.</param>
		///<param name="margin">Необходимые поля в условных клетках-квадратиках штрих-кода.</param>
		///<param name="destWidth">Ширина области отрисовки для выравнивания.</param>
		public static MonoImage CreateQrCodeFromElement( QrCodeElement qrCodeElement, int size, int margin = 0, int? destWidth = null )
		{
			// The QR image is requested as a square of the given size, with the quiet zone set by
			// margin in modules.
			var writer = new BarcodeWriter { Format = BarcodeFormat.QR_CODE };
			var options = new ZXing.QrCode.QrCodeEncodingOptions
			{
				Width = size,
				Height = size,
				Margin = margin
			};
			// The correction word is compared case-insensitively; low, medium, high and ultra map
			// to L, M, Q and H, and any other value, including null, falls back to M.
			if( string.Equals( qrCodeElement.Correction, "low", StringComparison.OrdinalIgnoreCase ) )
				options.ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.L;
			else if( string.Equals( qrCodeElement.Correction, "medium", StringComparison.OrdinalIgnoreCase ) )
				options.ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.M;
			else if( string.Equals( qrCodeElement.Correction, "high", StringComparison.OrdinalIgnoreCase ) )
				options.ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.Q;
			else if( string.Equals( qrCodeElement.Correction, "ultra", StringComparison.OrdinalIgnoreCase ) )
				options.ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.H;
			else
				options.ErrorCorrection = ZXing.QrCode.Internal.ErrorCorrectionLevel.M;
			writer.Options = options;

			// The text is encoded at the chosen level; text too long for any QR version makes the
			// encoder throw.
			var bitMatrix = writer.Encode( qrCodeElement.QrCode );
			// ZXing centres the code in the requested square, which can leave blank rows above and
			// below; RemoveWhitespaces trims them down to four rows each.
			var image = RemoveWhitespaces( bitMatrix );
			// Alignment is applied only when a destination width is given, in the same way as for
			// barcodes.
			return destWidth != null
				? AlignHorizontally( image, destWidth.Value, qrCodeElement.Align )
				: image;
		}

		public static ElementMetrics CalcQrCodeSize( QrCodeElement qrCodeElement, byte moduleSize)
		{
			// The side length in modules comes from the version needed for the text, so the size
			// depends on the text length and correction level, not on the image size requested
			// when encoding.
			var modulesCount = CalcQrCodeModulesCount( qrCodeElement );
			// For example, a version 1 code has 21 modules, and with a module size of 4 the result
			// is 84 by 84 pixels.
			var metricSize = modulesCount * moduleSize;
			return new ElementMetrics( metricSize, metricSize );
		}

		public static ElementMetrics CalcQrCodeSizeWithMargins( QrCodeElement qrCodeElement, byte moduleSize, int marginInModules)
		{
			// The margin is given in modules, so marginInModules 2 with module size 4 puts 8
			// pixels on each of the four sides.
			var margin = moduleSize * marginInModules;
			return CalcQrCodeSize( qrCodeElement, moduleSize )
				.AddMargins( margin, margin, margin, margin );
		}



		private static int CalcQrCodeModulesCount( QrCodeElement qrCodeElement )
		{
			char errorCorrectionLevel;
			// This switch compares case-sensitively, so a value such as "Low" reaches the default
			// and is treated as M here.
			switch( qrCodeElement.Correction )
			{
				case "low":
					errorCorrectionLevel = 'L';
					break;

				case "medium":
					errorCorrectionLevel = 'M';
					break;

				case "high":
					errorCorrectionLevel = 'Q';
					break;

				case "ultra":
					errorCorrectionLevel = 'H';
					break;

				default:
					errorCorrectionLevel = 'M';
					break;
			}
			// The chosen letter is used as the key into the capacity table of the overload below.
			return CalcQrCodeModulesCount( qrCodeElement.QrCode, errorCorrectionLevel );
		}

		/// <summary>
		/// Finds the smallest QR version whose data capacity for the given correction level can
		/// hold the text at one byte per character, then turns that version into a side length in
		/// modules.
		/// </summary>
		private static int CalcQrCodeModulesCount( string qrcode, char errorCorrectionLevel )
		{
			// 1) Data Bytes и Ec Bytes берем из таблицы
			// 		http://www.qrcode.com/en/codetable.html
			// (https://ru.wikipedia.org/wiki/QR-%D0%BA%D0%BE%D0%B4  правильные таблицы)
			// 2) Первым ключом словаря идет версия QR-кода (версия 1 - 21 модуль, далее через 4 модуля),
			//		второй - уровень коррекции: 'Low'(L), 'Medium'(M), 'Quartile'(Q), and 'High'(H).
			//		Значениями словаря являются объемы данных в битах.
			//
			Dictionary<int, Dictionary<char, int>> dataBytes = new Dictionary<int, Dictionary<char, int>>
			{
				//                      L      M    Q    H
				{ 1,  new Dictionary<char, int>{ { 'L', 152 }, { 'M', 128 }, { 'Q', 104 }, { 'H', 72 } } },
				{ 2,  new Dictionary<char, int>{ { 'L', 272 }, { 'M', 224 }, { 'Q', 176 }, { 'H', 128 } } },
				{ 3,  new Dictionary<char, int>{ { 'L', 440 }, { 'M', 352 }, { 'Q', 272 }, { 'H', 208 } } },
				{ 4,  new Dictionary<char, int>{ { 'L', 640 }, { 'M', 512 }, { 'Q', 384 }, { 'H', 288 } } },
				{ 5,  new Dictionary<char, int>{ { 'L', 864 }, { 'M', 688 }, { 'Q', 496 }, { 'H', 368 } } },
				{ 6,  new Dictionary<char, int>{ { 'L', 1088 }, { 'M', 864 }, { 'Q', 608 }, { 'H', 480 } } },
				{ 7,  new Dictionary<char, int>{ { 'L', 1248 }, { 'M', 992 }, { 'Q', 704 }, { 'H', 528 } } },
				{ 8,  new Dictionary<char, int>{ { 'L', 1552 }, { 'M', 1232 }, { 'Q', 880 }, { 'H', 688 } } },
				{ 9,  new Dictionary<char, int>{ { 'L', 1856 }, { 'M', 1456 }, { 'Q', 1056 }, { 'H', 800 } } },
				{ 10, new Dictionary<char, int>{ { 'L', 2192 }, { 'M', 1728 }, { 'Q', 1232 }, { 'H', 976 } } },
				{ 11, new Dictionary<char, int>{ { 'L', 2592 }, { 'M', 2032 }, { 'Q', 1440 }, { 'H', 1120 } } },
				{ 12, new Dictionary<char, int>{ { 'L', 2960 }, { 'M', 2320 }, { 'Q', 1648 }, { 'H', 1264 } } },
				{ 13, new Dictionary<char, int>{ { 'L', 3424 }, { 'M', 2672 }, { 'Q', 1952 }, { 'H', 1440 } } },
				{ 14, new Dictionary<char, int>{ { 'L', 3688 }, { 'M', 2920 }, { 'Q', 2088 }, { 'H', 1576 } } },
				{ 15, new Dictionary<char, int>{ { 'L', 4184 }, { 'M', 3320 }, { 'Q', 2360 }, { 'H', 1784 } } },
				{ 16, new Dictionary<char, int>{ { 'L', 4712 }, { 'M', 3624 }, { 'Q', 2600 }, { 'H', 2024 } } },
				{ 17, new Dictionary<char, int>{ { 'L', 5176 }, { 'M', 4056 }, { 'Q', 2936 }, { 'H', 2264 } } },
				{ 18, new Dictionary<char, int>{ { 'L', 5768 }, { 'M', 4504 }, { 'Q', 3176 }, { 'H', 2504 } } },
				{ 19, new Dictionary<char, int>{ { 'L', 6360 }, { 'M', 5016 }, { 'Q', 3560 }, { 'H', 2728 } } },
				{ 20, new Dictionary<char, int>{ { 'L', 6888 }, { 'M', 5352 }, { 'Q', 3880 }, { 'H', 3080 } } },
				{ 21, new Dictionary<char, int>{ { 'L', 7456 }, { 'M', 5712 }, { 'Q', 4096 }, { 'H', 3248 } } },
				{ 22, new Dictionary<char, int>{ { 'L', 8048 }, { 'M', 6256 }, { 'Q', 4544 }, { 'H', 3536 } } },
				{ 23, new Dictionary<char, int>{ { 'L', 8752 }, { 'M', 6880 }, { 'Q', 4912 }, { 'H', 3712 } } },
				{ 24, new Dictionary<char, int>{ { 'L', 9392 }, { 'M', 7312 }, { 'Q', 5312 }, { 'H', 4112 } } },
				{ 25, new Dictionary<char, int>{ { 'L', 10208 }, { 'M', 8000 }, { 'Q', 5744 }, { 'H', 4304 } } },
				{ 26, new Dictionary<char, int>{ { 'L', 10960 }, { 'M', 8496 }, { 'Q', 6032 }, { 'H', 4768 } } },
			};


			// Each character is counted as 8 bits, whatever the encoding ZXing later picks; a
			// 10-character string needs 80 bits.
			int bitsOfQrCode = qrcode.Length * 8; // 1 Byte есть 8 bits
			// Zero means no version fits, because valid versions start at 1.
			int version = 0;
			// The table is scanned in insertion order, which is ascending version order, so the
			// first match is the smallest version that fits; for 80 bits at M, version 1 offers
			// 128 and is chosen.
			foreach( KeyValuePair<int, Dictionary<char, int>> entriesPair in dataBytes )
			{
				// The ContainsKey check keeps a level letter outside L, M, Q and H from throwing;
				// such a letter never matches, so the method ends in the exception below.
				if( entriesPair.Value.ContainsKey( errorCorrectionLevel )
					&& entriesPair.Value[errorCorrectionLevel] >= bitsOfQrCode )
				{
					version = entriesPair.Key;
					break;
				}
			}
			// Text larger than the version 26 capacity for its level leaves version at 0 and is
			// rejected instead of producing a size.
			if( version == 0 ) 
			{
				throw new ArgumentException( "Input string is too large for given error correction level." );
			}
			// Сторона QR-кода: 21 модуль для версии 1, каждая следующая версия добавляет 4 модуля.
			return ( 21 + ( version - 1 ) * 4 );
		}




		///<summary>Создает битмап из изображения в Base64.</summary>
		///<param name="imageElement">Параметры изображения для заполнения.</param>
		///<param name="contentAreaSize">
		///	Размеры контентной области обрабатываемого поля печатной формы/
		///	Будет задано, если это разрешено печатной формой с учетом direction, отсутствия скоуп-выражений вокруг, отсутствия места для печати
		///	других полей, имеющих в сумме выравнивание 100% и т. п.
		///</param>
		///<param name="addLeftWhitespace">Добавлять ли пробелы в случае нехватки ширины картинки.</param>
		public static MonoImage CreateImageFromElement(ImageElement imageElement,
			(int Width, int? Height) contentAreaSize,
			bool addLeftWhitespace = false)
		{
			try
			{
				// Bad Base64, an undecodable image or any later failure is caught below and
				// rethrown as InvalidOperationException with the original exception inside.
				byte[] imageBytes = Convert.FromBase64String(imageElement.ImageAsBase64);
				using( var ms = new MemoryStream( imageBytes ) )
				{
					// The stream stays open inside the using block for all work on sourceImage,
					// and the final MonoImage is built before it closes.
					var sourceImage = Image.FromStream( ms );
					var format = sourceImage.PixelFormat;
					// A pixel format other than 1 bit per pixel is only logged; the image is still
					// processed and thresholded later.
					if( !format.Equals( PixelFormat.Format1bppIndexed ) )
						Log.Warn( $"CreateImageFromElement - Expected monochrome pixel format, but actual value is: {format}" );

					// Only the resize mode "fit" scales the image to the content area; every other
					// mode goes straight to clipping at the original size.
					if( imageElement.ResizeMode == "fit" )
						sourceImage = Resize( sourceImage, contentAreaSize );

					// The last argument false makes Clip fill its background with white, so
					// transparent areas become white before thresholding.
					var cliped = Clip( sourceImage, imageElement.Align, contentAreaSize, addLeftWhitespace, false );
					// Each pixel becomes black when its weighted brightness is below 127 (see
					// ColorToWhite).
					return ImageToMono( cliped );
				}
			}
			catch( Exception exception )
			{
				throw new InvalidOperationException( "An error occurred while creating the Image object.", exception );
			}
		}

		public static ImageElement CreateLabeledRectangleImageElement( int width, int height, int marginTop )
		{
			// The drawn area excludes the top margin, so the bitmap is height minus marginTop
			// tall, and the labels show coordinates in the full area.
			var bitmap = new Bitmap( width, height - marginTop, PixelFormat.Format24bppRgb );
			using( var graphics = Graphics.FromImage( bitmap ) )
			{
				// The background is cleared to white first so the conversion to one bit per pixel
				// keeps only the border and the text.
				graphics.Clear( System.Drawing.Color.White );
				using( var blackPen = new Pen( Color.Black, 1 ) )
					graphics.DrawRectangle( blackPen, 0, 0, width - 1, height - marginTop - 1 );

				// The label positions below assume about 12 pixels per character and 24 pixels per
				// line at this font size, inset 10 pixels from the edges.
				using( var font = new Font( "Consolas", 16 ) )
				{
					var blackBrush = Brushes.Black;
					// The top corners are labelled with y equal to marginTop and the bottom
					// corners with height minus 1, so a 400 by 300 area with margin 20 shows
					// (0,20), (399,20), (0,299) and (399,299).
					string topLeftString = $"(0,{marginTop})";
					string topRightString = $"({width - 1},{marginTop})";
					string bottomLeftString = $"(0,{height - 1})";
					string bottomRightString = $"({width - 1},{height - 1})";

					graphics.DrawString( topLeftString, font, blackBrush, new PointF( 10, 10 ) );
					// The x position is pulled left by the estimated text width, so the right-hand
					// labels end about 10 pixels from the right edge.
					graphics.DrawString( topRightString, font, blackBrush,
						new PointF( width - 12 * topRightString.Length - 10, 10 ) );
					graphics.DrawString( bottomLeftString, font, blackBrush,
						new PointF( 10, height - marginTop - 24 - 10) );
					graphics.DrawString( bottomRightString, font, blackBrush,
						new PointF( width - 12 * bottomRightString.Length - 10, height - marginTop - 24 - 10 ) );

					// The 24-bit bitmap is reduced to one bit per pixel before encoding, so the
					// element carries a monochrome image.
					Bitmap monochromeBitmap = ConvertToBlackAndWhiteWithLockBits(bitmap);

					// The element is left-aligned and uses the clip-ignoring-margins resize mode,
					// so it is placed as drawn rather than scaled.
					return new ImageElement(monochromeBitmap.ToBase64String(), "left",
						TagImage.ResizeModeClipIgnoreMargins);
				}
			}
		}

		#endregion

		/// <summary>
		/// Forwards to the static method of the same name; the IImageHelper members below forward
		/// the same way.
		/// </summary>
		byte[] IImageResizer.ResizeBitmapFromBase64ToByteArray( string base64String, string align, bool fit, (int Width, int? Height) contentAreaSize, bool addLeftWhitespace )
		{
			return ResizeBitmapFromBase64ToByteArray( base64String, align, fit, contentAreaSize, addLeftWhitespace );
		}

		ElementMetrics IImageHelper.CalcEan13BarcodeSize( BarcodeElement barcodeElement, int moduleWidth )
		{
			return CalcEan13BarcodeSize( barcodeElement, moduleWidth );
		}

		ElementMetrics IImageHelper.CalcEan13BarcodeSizeWithHri( BarcodeElement barcodeElement, int font0Height, int moduleWidth )
		{
			return CalcEan13BarcodeSizeWithHri( barcodeElement, font0Height, moduleWidth );
		}

		ElementMetrics IImageHelper.CalcQrCodeSize( QrCodeElement qrCodeElement, byte moduleSize )
		{
			return CalcQrCodeSize( qrCodeElement, moduleSize );
		}

		ElementMetrics IImageHelper.CalcQrCodeSizeWithMargins( QrCodeElement qrCodeElement, byte moduleSize, int marginInModules )
		{
			return CalcQrCodeSizeWithMargins( qrCodeElement, moduleSize, marginInModules );
		}

		MonoImage IImageHelper.CreateBarcodeImageFromElement( BarcodeElement barcodeElement, int? destWidth, int moduleWidth )
		{
			return CreateBarcodeImageFromElement( barcodeElement, destWidth, moduleWidth );
		}

		MonoImage IImageHelper.CreateImageFromElement( ImageElement imageElement, (int Width, int? Height) contentAreaSize, bool addLeftWhitespace )
		{
			return CreateImageFromElement( imageElement, contentAreaSize, addLeftWhitespace );
		}

		ImageElement IImageHelper.CreateLabeledRectangleImageElement( int width, int height, int marginTop )
		{
			return CreateLabeledRectangleImageElement( width, height, marginTop );
		}

		MonoImage IImageHelper.CreateQrCodeFromElement( QrCodeElement qrCodeElement, int size, int margin, int? destWidth )
		{
			return CreateQrCodeFromElement( qrCodeElement, size, margin, destWidth );
		}

		RasterImageInfo IImageHelper.GetImageInfo( byte[] imageBytes, int maxColorChannelDelta, int blackBrightnessThreshold, int whiteBrightnessThreshold )
		{
			return GetImageInfo( imageBytes, maxColorChannelDelta, blackBrightnessThreshold, whiteBrightnessThreshold );
		}

		(byte[] Image, int BytesPerRow) IImageHelper.ImageToByteArray( MonoImage image, bool inverse )
		{
			return ImageToByteArray( image, inverse );
		}

		public static LoadedImage FromBase64String(string image64 )
		{
			// Null or empty input gives the shared empty value instead of throwing.
			if (string.IsNullOrEmpty(image64))
				return LoadedImage.Empty;

			var imageBytes = Convert.FromBase64String( image64 );
			// The memory stream is not disposed here, which keeps it open for the lifetime of the
			// returned image, as GDI+ requires for images loaded from a stream.
			var image = Image.FromStream( new MemoryStream( imageBytes ) );
			return new LoadedImage( image, imageBytes );
		}

		///<summary>Создает битмап из изображения в ASCII.</summary>
		///<param name="base64String">URI изображения в Base64</param>
		///<param name="align">Выравнивание изображения</param>
		///<param name="contentAreaSize">
		///	Размеры контентной области обрабатываемого поля печатной формы
		///	Будет задано, если это разрешено печатной формой с учетом direction, отсутствия скоуп-выражений вокруг, отсутствия места для печати других полей, 
		///	имеющих в сумме выравнивание 100%.
		///</param>
		///<param name="addLeftWhitespace">Добавлять ли пробелы в случае нехватки ширины картинки.</param>
		public static Bitmap CreateBitmapFromBase64(string base64String, string align,
			string resizeMode, (int Width, int? Height) contentAreaSize, bool addLeftWhitespace)
		{
			try
			{				
				// Unlike CreateImageFromElement, this path keeps colour and transparency and
				// returns a Bitmap, not a MonoImage.
				byte[] imageBytes = Convert.FromBase64String(base64String);
				using (var ms = new MemoryStream(imageBytes))
				{					
					// The cast to Bitmap throws for images that are not raster bitmaps, and that
					// exception is wrapped like any other below.
					var sourceImage = (Bitmap)Image.FromStream(ms);
					var format = sourceImage.PixelFormat;
					// As in CreateImageFromElement, only the exact mode "fit" scales the image.
					if (resizeMode == "fit")
						sourceImage = Resize(sourceImage, contentAreaSize);
					// Passing true lets Clip keep a transparent background when the source has an
					// alpha channel, so PNG output can keep it.
					var cliped = Clip(sourceImage, align, contentAreaSize, addLeftWhitespace, true);

					return cliped;
				}
			}

			catch (Exception exception)
			{
				throw new InvalidOperationException("An error occurred while creating the Image object.", exception);
			}
		}

		#region Image conversion

		/// <summary>Переводит значения штриход-кода ZXing.Net в наш формат с удалением верхних и нижних пустых пространств.</summary>
		private static MonoImage RemoveWhitespaces( BitMatrix bitMatrix )
		{
			// Counts the blank rows at the top and bottom of the QR matrix and returns a view
			// without them, leaving up to four blank rows on each side.
			var linesBefore = 0;
			var linesAfter = 0;
			// This flag is not reset between rows, so the top scan stops at the first row
			// containing a black module.
			var whiteLine = true;

			// Проверяем пустые строки сверху
			for( var y = 0; y < bitMatrix.Height; ++y )
			{
				for( var x = 0; x < bitMatrix.Width; ++x )
				{
					if( !bitMatrix[x, y] )
						continue;
					whiteLine = false;
					break;
				}

				if( whiteLine )
					++linesBefore;
				else
					break;
			}

			// The flag is reset for the bottom scan, which stops before reaching the rows already
			// counted at the top.
			whiteLine = true;
			// Проверяем пустые строки снизу
			for( var y = bitMatrix.Height - 1; y > linesBefore; --y )
			{
				for( var x = 0; x < bitMatrix.Width; ++x )
				{
					if( !bitMatrix[x, y] )
						continue;
					whiteLine = false;
					break;
				}

				if( whiteLine )
					++linesAfter;
				else
					break;
			}

			// Уменьшаем поля (чтобы совпадало с ОС версией)
			linesBefore = Math.Max(0, linesBefore - 4);
			// Four blank rows are kept on each side; with 10 blank rows at top and bottom of a
			// 100-row matrix, 6 are removed from each and the result is 88 rows tall, starting at
			// source row 6.
			linesAfter = Math.Max(0, linesAfter - 4);

			// An all-white matrix counts every row at the top and none at the bottom, so only four
			// rows remain.
			return new MonoImage(
				bitMatrix.Width,
				bitMatrix.Height - linesBefore - linesAfter,
				( x, y ) => bitMatrix[x, y + linesBefore] );
		}

		///<summary>Обрезает или растягивает область печати до необходимого значения.</summary>
		///	<param name="source">Изображение</param>
		///	<param name="destWidth">Ширина области печати</param>
		///	<param name="align">Выравнивание изображения</param>
		private static MonoImage AlignHorizontally( MonoImage source, int destWidth, string align )
		{
			// A negative offset shifts the image right inside a wider area; for a 100-pixel source
			// in a 300-pixel area, right gives -200 and center gives -100.
			var offsetX = align switch
			{
				"right" => source.Width - destWidth,
				"center" => (source.Width - destWidth) / 2,
				_ => 0
			};
			// The output width is the full destination for right, half of the extra space for
			// center when the source is narrower (300 and 100 give 200), and otherwise the
			// narrower of the two widths.
			var width = align switch
			{
				"right" => destWidth,
				"center" => destWidth <= source.Width
					? destWidth
					: (destWidth + source.Width) / 2,
				_ => Math.Min(source.Width, destWidth)
			};

			// The result is computed lazily from the source through the offset; pixels that fall
			// outside the source are white, and a wider source is cropped, so 400 centred in 300
			// drops 50 pixels on each side.
			return new MonoImage(width, source.Height, ( x, y ) =>
			{
				if( x < 0 || x >= width || y < 0 || y >= source.Height )
					return false;
				var xi = x + offsetX;
				return xi >= 0 && xi < source.Width && source.IsBlackAt( xi, y );
			});
		}

		// Чтобы скорость была выше, не приводим пиксель к форме
		// Int[16,16,16]- R, G, B, - а работаем с bytes цветов
		private static bool ColorToWhite(byte red, byte green, byte blue)
		{
			// взвешенная яркость по шкале от 0 - black до 255 - white

			double balls = red*0.3 + green * 0.59 + blue * 0.11;

			// Weighted brightness from 0 for black to 255 for white; 127 and above counts as
			// white, so mid-grey (128,128,128) is white and (126,126,126) is black.
			return balls >= 127;
		}

		private static bool GreyToWhite(byte grey)
		{
			// Eight-bit grey uses the same 127 cut-off as colour.
			return grey >= 127;
		}

		private static bool GreyToWhite(byte greyHigh, byte greyLow)
		{
			// The two bytes form a 16-bit grey value with the first byte as the high half,
			// compared against the middle of the 16-bit range.
			var res = (greyHigh << 8) + greyLow;

			return res >= 32767;
		}

		private static bool ColorToWhiteFast(byte red, byte green, byte blue)
		{
			// The shifts approximate weights of 0.3125, 0.625 and 0.125 without multiplication;
			// white (255,255,255) sums to 63+15+127+31+31 = 267, which passes the 0x85 threshold,
			// and black sums to 0.
			return ((red >> 2) + (red >> 4) + (green >> 1) + (green >> 3) + (blue >> 3) >= 0x85);
		}

		private static bool ColorToWhiteFast(byte redHigh, byte redLow, byte greenHigh, byte greenLow, byte blueHigh, byte blueLow)
		{
			// Each channel is rebuilt from two bytes with the first byte as the high half, then
			// weighted by the same shifts as the 8-bit version against a 16-bit threshold.
			var red = (redHigh << 8) | redLow;
			var green = (greenHigh << 8) | greenLow;
			var blue = (blueHigh << 8) | blueLow;

			return ((red >> 2) + (red >> 4) + (green >> 1) + (green >> 3) + (blue >> 3) >= 0x87FD);
		}

		/// <summary>
		/// Reads pixels through GetPixel inside the delegate, so the bitmap must stay alive while
		/// the MonoImage is read.
		/// </summary>
		private static MonoImage ImageToMono(Bitmap img)
		{
			return new MonoImage(img.Width, img.Height, (x, y) =>
			{
				var color = img.GetPixel(x, y);
				return !ColorToWhite(color.R, color.G, color.B);
			});
		}

		/// <summary>Конвертирует картинку в монохром для печати на принтере.</summary>
		private static Bitmap ConvertToBlackAndWhiteWithLockBits(Bitmap source)
		{
			// монохромную картинку возвращаем без обработки
			if (source.PixelFormat == PixelFormat.Format1bppIndexed)
				return source;

			// Works on raw bytes copied out of locked bitmaps rather than per-pixel calls, then
			// copies the packed result back into the 1-bit destination.
			var width = source.Width;
			var height = source.Height;
			// монохромный формат для размещения картинки
			var destination = new Bitmap(width, height, PixelFormat.Format1bppIndexed);

			// Блокируем битмапы
			var data = source.LockBits( new Rectangle( 0, 0, width, height ), ImageLockMode.ReadOnly, source.PixelFormat );
			// The destination starts with all bits zero, which is black in the default 1-bit
			// palette; only white pixels get their bit set below.
			var destData = destination.LockBits( new Rectangle( 0, 0, width, height ), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed );
			// Получаем отступы в битмапах
			var stride = data.Stride;
			// Each row's byte length in memory may include padding, so source and destination rows
			// are addressed with their own strides.
			var stride2 = destData.Stride;
			// Представляем битмапы в виде массива 
			var bytes = new byte[stride * height];
			var bytes2 = new byte[stride2 * height];
			// Копируем данные в массив
			Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
			// The destination bytes are copied out so the loop can OR bits into them.
			Marshal.Copy(destData.Scan0, bytes2, 0, bytes2.Length);

			// Определим размер пикселя, для формата 32 бит = 32 / 8 = 4
			var size = Image.GetPixelFormatSize(source.PixelFormat) / 8;
			// Циклом проходимся по всем пикселям
			for (var y = 0; y < height; ++y)
			{
				for (var x = 0; x < width; ++x)
				{
					// The byte offset of a pixel is its row start plus x times the bytes per
					// pixel; a 24-bit pixel at x = 10 starts 30 bytes into its row.
					var i = (y * stride) + (x * size);

					// Манипуляции с пикселями
					byte alpha;
					// Alpha is read only for the two formats listed; every other format is treated
					// as fully opaque.
					switch (source.PixelFormat)
					{
						case PixelFormat.Format32bppArgb:
							alpha = bytes[i + 3];
							break;
						case PixelFormat.Format64bppArgb:
							alpha = bytes[i + 6];
							break;
						default: //Format24bppRgb, Format32bppPArgb, Format1bppIndexed, Format4bppIndexed,
							alpha = 255;
							break;
					}

					// A pixel under half opacity is treated as white outright, which skips the
					// colour test.
					bool isWhitePixel = alpha < 127;

					// если пикселя в оригинале не было, нет смысла выполнять манипуляции
					if (!isWhitePixel)
					{
						// Colour bytes are read in memory order, so for the 24 and 32-bit formats
						// the first byte passed as red is the blue channel; pixel formats not
						// listed throw NotSupportedException.
						isWhitePixel = source.PixelFormat switch
						{
							PixelFormat.Format8bppIndexed => GreyToWhite(bytes[i]),
							PixelFormat.Format24bppRgb or PixelFormat.Format32bppRgb
								or PixelFormat.Format32bppArgb => ColorToWhiteFast(bytes[i], bytes[i + 1],
									bytes[i + 2]),
							PixelFormat.Format16bppGrayScale => GreyToWhite(bytes[i], bytes[i + 1]),
							PixelFormat.Format48bppRgb or PixelFormat.Format64bppArgb => ColorToWhiteFast(bytes[i], bytes[i + 1],
								bytes[i + 2], bytes[i + 3], bytes[i + 4], bytes[i + 5]),
							_ => throw new NotSupportedException("Pixel format not supported"),
						};
					}

					// Конвертируем треклятые пиксели
					if (isWhitePixel)
						bytes2[(y * stride2) + (x / 8)] |= (byte)(0x80 >> (x % 8));
				}
			}
			// Копируем данные назад
			Marshal.Copy(bytes2, 0, destData.Scan0, bytes2.Length);
			// Закрываем объекты
			source.UnlockBits(data);
			// Both bitmaps are unlocked before returning; the source is not disposed and still
			// belongs to the caller.
			destination.UnlockBits(destData);
			return destination;
		}

		private static Bitmap Resize(Image image, (int Width, int? Height) availableSize)
		{
			var oldWidth = image.Width;
			var oldHeight = image.Height;

			// The scale factor makes the width fill the available width, and can enlarge as well
			// as shrink.
			var widthCoefficient = (double)availableSize.Width / oldWidth;

			// Without a height limit the height factor is a placeholder and is not used.
			var heightCoefficient = availableSize.Height.HasValue
				? (double)availableSize.Height.Value / oldHeight
				: 1;

			// With a height limit the smaller factor wins so the image fits both ways: 800x400
			// into (400, 100) gives factors 0.5 and 0.25, so the result is 200x100.
			var coefficient = availableSize.Height.HasValue
				? Math.Min(widthCoefficient, heightCoefficient)
				: widthCoefficient;

			// Sizes are truncated toward zero; without a height limit, 800x400 into width 400
			// gives 400x200.
			var newWidth = (int)(oldWidth * coefficient);
			var newHeight = (int)(oldHeight * coefficient);

			// When scaling changes nothing, the same object is returned cast to Bitmap instead of
			// a copy.
			if(newWidth == image.Width && newHeight == image.Height)
				return (Bitmap)image;

			Log.Warn($"Image resized. Quality loss possible. Original dimensions: {image.Width}x{image.Height}. " +
				$"Resized dimensions: {newWidth}x{newHeight}.");

			var bitmap = new Bitmap(image, newWidth, newHeight);
			return bitmap;
		}

		// clip - режет, обрезает, подрезает...
		private static Bitmap Clip(Image source, string align, (int Width, int? Height) contentAreaSize, bool addLeftWhitespace, bool clipWithTransparentBackground = false)
		{
			// The original is kept so the clipping log below compares against the size the caller
			// passed in.
			var origSource = source;
			var sourceIsConverted = false;

			//Indexed formats are converted because Graphics cannot be created from them.
			if (source.PixelFormat == PixelFormat.Format1bppIndexed || source.PixelFormat == PixelFormat.Format4bppIndexed || source.PixelFormat == PixelFormat.Format8bppIndexed)
			{
				// A 32-bit ARGB copy is used only when transparency is requested and the palette
				// has a translucent entry; otherwise a 24-bit copy on a white background is used.
				var tempFormat = clipWithTransparentBackground && (source.PixelFormat.HasFlag(PixelFormat.Alpha) || source.Palette.Entries.Any(c => c.A < 255))
					? PixelFormat.Format32bppArgb
					: PixelFormat.Format24bppRgb;
				Log.Info($"Debug: Converting indexed format {source.PixelFormat} to {tempFormat}");
				var tempSource = new Bitmap(source.Width, source.Height, tempFormat);
				using (var gInd = Graphics.FromImage(tempSource))
				{
					// The white fill applies to the 24-bit copy only, so the ARGB copy keeps the
					// source transparency.
					if (tempFormat != PixelFormat.Format32bppArgb)
						gInd.Clear(Color.White);
					gInd.DrawImage(source, 0, 0, source.Width, source.Height);
				}
				source = tempSource;
				sourceIsConverted = true;
			}


			// Without addLeftWhitespace the width is the narrower of image and area; with it, a
			// narrower image gets room to be placed by alignment: 100 in 300 gives 100 for left,
			// 300 for right and 200 for center.
			var newWidth = addLeftWhitespace
				? source.Width < contentAreaSize.Width ? align switch
					{
						"left" => source.Width,
						"right" => contentAreaSize.Width,
						_ => source.Width + (contentAreaSize.Width - source.Width) / 2
					} : contentAreaSize.Width
				: Math.Min(source.Width, contentAreaSize.Width);

			// The height is cut to the available height when one is given; rows are always taken
			// from the top.
			var newHeight = contentAreaSize.Height.HasValue ? Math.Min(contentAreaSize.Height.Value, source.Height) : source.Height;

			// The new bitmap keeps the working pixel format, so a converted indexed source yields
			// 24 or 32-bit output.
			var newImage = new Bitmap(newWidth, newHeight, source.PixelFormat);
			var graph = Graphics.FromImage(newImage);
			try
			{
				// For transparent output the canvas is cleared to transparent and SourceCopy is
				// used, so source alpha is written as is instead of blended onto white.
				if (clipWithTransparentBackground && source.PixelFormat.HasFlag(PixelFormat.Alpha))
				{
					graph.Clear(Color.Transparent);
					graph.CompositingMode = CompositingMode.SourceCopy;
				}
				else
				{
					// ставим подложку белым с учетом того, что если картинка хорошая, подложку не будет видно
					using (var graphSolidBrush = new SolidBrush(Color.White))
					{
						graph.FillRectangle(graphSolidBrush, 0, 0, newWidth, newHeight);
					}
				}
					
				// A wider source is cropped by alignment: 400 into 300 starts at 0 for left, 100
				// for right and 50 for center.
				var sourceX = source.Width <= contentAreaSize.Width
					? 0
					: align switch
					{
						"left" => 0,
						"right" => source.Width - contentAreaSize.Width,
						_ => (source.Width - contentAreaSize.Width) / 2
					};

				// At most the area width is copied from the source.
				var sourceWidth = Math.Min(source.Width, contentAreaSize.Width);

				// The destination x matches the padding chosen for newWidth: 100 in 300 with right
				// alignment is drawn at 200, and centred at 100.
				var resultX = addLeftWhitespace
					? source.Width >= contentAreaSize.Width
						? 0
						: align switch
						{
							"left" => 0,
							"right" => contentAreaSize.Width - source.Width,
							_ => (contentAreaSize.Width - source.Width) / 2
						}
					: 0;

				var sourceRect = new Rectangle(sourceX, 0, sourceWidth, newHeight);
				var resultRect = new Rectangle(resultX, 0, sourceWidth, newHeight);

				// Source and destination rectangles have the same size, so the copy is done pixel
				// for pixel without scaling.
				graph.DrawImage(source, resultRect, sourceRect, GraphicsUnit.Pixel);

				// A warning is logged when the output size differs from the caller's image, which
				// includes an indexed source that was only converted and not cut.
				if(origSource.Width != sourceWidth || origSource.Height != newHeight)
					Log.Warn($"Image clipped. Original dimensions: {origSource.Width}x{origSource.Height}. " +
						$"Clipped dimensions: {sourceWidth}x{newHeight}.");

				// Убиваем временное представление конвертированного Indexed-формата битмэпа
				if (sourceIsConverted) source.Dispose();

				return newImage;
			}
			finally
			{
				graph?.Dispose();
			}
		}

		/// <summary>
		/// Returns the MIME type for PNG, JPEG, BMP, GIF and TIFF by the decoded format; any other
		/// format gives null.
		/// </summary>
		private static string GetMimeType(Image image)
		{
			if (image.RawFormat.Equals(ImageFormat.Png))
				return "image/png";
			if (image.RawFormat.Equals(ImageFormat.Jpeg))
				return "image/jpeg";
			if (image.RawFormat.Equals(ImageFormat.Bmp))
				return "image/bmp";
			if (image.RawFormat.Equals(ImageFormat.Gif))
				return "image/gif";
			if (image.RawFormat.Equals(ImageFormat.Tiff))
				return "image/tiff";
			return null;
		}

		public static RasterImageInfo GetImageInfo(byte[] imageBytes, int maxColorChannelDelta, int blackBrightnessThreshold, int whiteBrightnessThreshold)
		{
			using( var ms = new MemoryStream( imageBytes ) )
			{
				using( var image = Image.FromStream( ms ) )
				{
					// The monochrome test runs on the copy, while the MIME type is taken from the
					// decoded image because the copy does not keep the source file format.
					using( var bitmap = new Bitmap( image ) )
					{
						return new RasterImageInfo( bitmap.Width, bitmap.Height, IsMonochromeByThresholds(bitmap, maxColorChannelDelta, blackBrightnessThreshold, whiteBrightnessThreshold), GetMimeType(image) );
					}
				}
			}
		}

		/// <summary>
		/// Returns true only if every pixel, after blending onto white, has nearly equal channels
		/// and is either dark enough or light enough; the first pixel that fails ends the scan.
		/// </summary>
		public static bool IsMonochromeByThresholds(Image image, int maxColorChannelDelta, int blackBrightnessThreshold, int whiteBrightnessThreshold)
		{
			// Thresholds must lie in 0..255 with black strictly below white, otherwise an argument
			// exception is thrown before any pixel is read.
			if(maxColorChannelDelta < 0)
				throw new ArgumentOutOfRangeException(nameof(maxColorChannelDelta));

			if(blackBrightnessThreshold < 0 || blackBrightnessThreshold > 255)
				throw new ArgumentOutOfRangeException(nameof(blackBrightnessThreshold));

			if(whiteBrightnessThreshold < 0 || whiteBrightnessThreshold > 255)
				throw new ArgumentOutOfRangeException(nameof(whiteBrightnessThreshold));

			if(blackBrightnessThreshold >= whiteBrightnessThreshold)
				throw new ArgumentException("Black threshold must be lower than white threshold.");

			// Drawing into a fresh 32-bit ARGB bitmap gives one known byte layout whatever the
			// source format.
			using (var bitmap = CreateArgbBitmap(image))
			{
				var width = bitmap.Width;
				var height = bitmap.Height;

				// The lock is released in the finally block below, including on the early return.
				var bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

				try
				{
					// Rows are addressed by stride, which is four bytes per pixel plus any
					// padding.
					var stride = bitmapData.Stride;
					var bytes = new byte[stride * height];
					Marshal.Copy(bitmapData.Scan0, bytes, 0, bytes.Length);

					for(var y = 0; y < height; y++)
					{
						var rowBase = y * stride;

						for(var x = 0; x < width; x++)
						{
							// x * 4, потому что один пиксель = 4 байта
							var pixelBase = rowBase + x * 4;

							// BGRA - особенность внутренней реализации .NET Framework
							if(!IsMonochromePixelByThresholds(
								red: bytes[pixelBase + 2],
								green: bytes[pixelBase + 1],
								blue: bytes[pixelBase],
								alpha: bytes[pixelBase + 3],
								maxColorChannelDelta,
								blackBrightnessThreshold,
								whiteBrightnessThreshold))
							{
								// A single failing pixel makes the whole image non-monochrome, so
								// scanning stops here.
								return false;
							}
						}
					}

					return true;
				}
				finally
				{
					bitmap.UnlockBits(bitmapData);
				}
			}

		}

		private static bool IsMonochromePixelByThresholds(byte red, byte green, byte blue, byte alpha, int maxColorChannelDelta, int blackBrightnessThreshold, int whiteBrightnessThreshold)
		{
			// Each channel is blended onto white by its alpha, so fully transparent pixels count
			// as white.
			var compositedRed = CompositeWithWhite(red, alpha);
			var compositedGreen = CompositeWithWhite(green, alpha);
			var compositedBlue = CompositeWithWhite(blue, alpha);
			
			// The spread between the largest and smallest channel measures colourfulness:
			// (200,210,205) has a spread of 10, and grey has 0.
			var maxValue = Math.Max(compositedRed, Math.Max(compositedGreen, compositedBlue));
			var minValue = Math.Min(compositedRed, Math.Min(compositedGreen, compositedBlue));

			var brightness = CalculateBrightness(compositedRed, compositedGreen, compositedBlue);

			// Mid-grey (128,128,128) with thresholds 64 and 192 passes the spread test but is
			// neither dark nor light, so it fails.
			return maxValue - minValue <= maxColorChannelDelta && (brightness <= blackBrightnessThreshold ||
				brightness >= whiteBrightnessThreshold);
		}

		private static Bitmap CreateArgbBitmap(Image image)
		{
			// The bitmap is returned from inside the using block; only the Graphics is disposed,
			// and the caller owns the bitmap.
			var bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);

			// Конвертируем Image в Bitmap
			// (GetPixel/SetPixel можно было бы использовать для прямого перехода, но он очень медленный и выдает не те цвета)
			using (var g = Graphics.FromImage(bitmap))
			{
				g.DrawImage(image, 0, 0, image.Width, image.Height);
				return bitmap;
			}
		}

		// Узнаём какого цвета получится пиксель после объединения с белым фоном по альфа-каналу
		private static int CompositeWithWhite(byte channel, byte alpha)
		{
			// Alpha 255 keeps the channel, alpha 0 gives 255, and channel 0 at alpha 128 gives (0
			// + 255*127)/255 = 127.
			return (channel * alpha + 255 * (255 - alpha)) / 255;
		}

		// Вычисляем яркость через форумулу luma
		private static int CalculateBrightness(int red, int green, int blue)
		{
			// Целочисленные коэффициенты luma, сумма которых равна 256
			var brightness = 77 * red + 150 * green + 29 * blue >> 8;
			// Addition binds tighter than the shift, so the whole weighted sum is divided by 256;
			// pure white gives (256*255) >> 8 = 255.
			return brightness;
		}

		/// <summary>Возвращает массив исходного <see cref="Bitmap"/> и количество байт, занимаемых одной строкой <see cref="Bitmap"/>.</summary>
		public static (byte[] Image, int BytesPerRow) ImageToByteArray( MonoImage image, bool inverse )
		{
			// Rows are padded to whole bytes: a width of 10 gives 2 bytes per row.
			int bytesPerRow = (int)Math.Ceiling( image.Width / 8.0 );

			var byteArray = new byte[bytesPerRow * image.Height];
			for( int y = 0; y < image.Height; ++y )
			{
				// The loop also covers the padding bits; they count as white, so with inverse set
				// they come out as 1.
				for( int x = 0; x < bytesPerRow * 8; ++x )
				{
					// A set bit means black unless inverse is true, which flips every bit
					// including padding.
					var bit = (x < image.Width && image.IsBlackAt( x, y )) ^ inverse;
					if( !bit )
						continue;

					// The bit position counts over padded rows; for y = 1 and x = 9 with 2 bytes
					// per row, linear is 25, index is 3, sub-index is 6 and the mask is 0x40.
					var linear = (y * bytesPerRow * 8 + x);
					var index = linear / 8;
					// The leftmost pixel of each byte goes into the highest bit.
					var subIndex = 7 - linear % 8;
					byte mask = (byte)(1 << subIndex);
					byteArray[index] |= mask;
				}
			}

			return (byteArray, bytesPerRow);
		}

		#endregion

		#region Bitmap resizing

		///<summary>Обрезка или создание изображения из изображения в Base64.</summary>
		///<param name="base64String">Изображение.</param>
		///<param name="align">Выравнивание изображения.</param>
		///<param name="fit">Масштабировать изображение под нужные размеры.</param>
		///<param name="contentAreaSize">Доступные горизонтальное и вертикальное пространства для печати.</param>
		///<param name="addLeftWhitespace">Добавлять ли пробелы в случае нехватки ширины картинки.</param>
		public static byte[] ResizeBitmapFromBase64ToByteArray(string base64String, string align, bool fit,
			(int Width, int? Height) contentAreaSize,
			bool addLeftWhitespace)
		{
			try
			{
                // The flag is turned into the "fit" mode string, and decode, resize and clip
                // errors from CreateBitmapFromBase64 are wrapped again here with the same message.
                using (var bitmap = CreateBitmapFromBase64(base64String, align, fit ? "fit" : String.Empty, contentAreaSize, addLeftWhitespace))
                {
                    using (var stream = new MemoryStream())
                    {
                        // Bitmaps with an alpha channel are saved as PNG to keep transparency; all
                        // others are saved as JPEG.
                        var format = bitmap.PixelFormat.HasFlag(PixelFormat.Alpha) ? ImageFormat.Png : ImageFormat.Jpeg;
                        bitmap.Save(stream, format);
                        return stream.ToArray();
                    }
                }
			}
			catch (Exception exception)
			{
				throw new InvalidOperationException("An error occurred while creating the Image object.", exception);
			}
		}
		#endregion
	}
}
