/*
 * Drives a printer profile named "SPrint TM200" by appending raw byte commands to the layout
 * context's buffer for each parsed tape element. It keeps its own font escape and size tables. It
 * borrows code page mappings, font attribute escapes, supported raw commands and logo handling
 * from EpsonT88Driver. Each Process method returns the element's metrics and writes bytes only
 * when calculateOnly is false, so the same code serves both a measuring pass and a writing pass.
 * StartDocument writes the opening bytes, and ProcessPagecut writes the cut bytes.
 */
using System;
using System.Collections.Generic;
using Brarovo.Common.Localization;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CodePages;
using Brarovo.Framework.Common.Fonts;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("SPrintTM200Driver")]
	public class SPrintTM200Driver : PortWriterDriver
	{
		#region Properties

		public override String Name => "SPrint TM200";

		public override String Description => Properties.Resources.SPrintTM200DriverDescription;

		public override void InitPrintParams(DeviceSettings settings, Int32? baseWidth)
		{
			// The widths are assigned after the base call, so they replace any values the base
			// call sets for these fields.
			base.InitPrintParams(settings, baseWidth);

			font0Width = 72;
			font1Width = 36;
			font2Width = 36;
		}

		public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Plain866;

		[Transient]
		public override Dictionary<String, String> DefaultCodePageCommandMapping => EpsonT88Driver.CodePagesToCommandMapping;

		public override Boolean CanPrintBarcode => true;

		public override Boolean CanPrintQrCode => true;

		public override Boolean CanPrintLogo => true;

		public override Boolean CanPrintImage => false;

		#region Fonts settings

		/// <summary>
		/// fontsEsc and fontsSizes must keep the same keys: ProcessText receives both tables, and
		/// the feed-line and barcode code read F0 directly, so removing F0 would throw
		/// KeyNotFoundException.
		/// </summary>
		[Transient]
		private readonly Dictionary<String, byte[]> fontsEsc = new Dictionary<String, byte[]>
		{
			[FontCodes.F0] = new byte[] { 0x1b, 0x21, 0x01 },
			[FontCodes.F1] = new byte[] { 0x1b, 0x21, 0x31 },
			[FontCodes.F2] = new byte[] { 0x1b, 0x21, 0x39 },
		};

		[Transient]
		private readonly Dictionary<String, ElementMetrics> fontsSizes = new Dictionary<String, ElementMetrics>
		{
			[FontCodes.F0] = new ElementMetrics(8, 16),
			[FontCodes.F1] = new ElementMetrics(16, 32),
			[FontCodes.F2] = new ElementMetrics(16, 32),
		};

		[Transient]
		public override Dictionary<String, ElementMetrics> FontsSizes => fontsSizes;

		#endregion

		#region Barcode

		[Transient]
		private readonly byte[] barcodeBeginEsc = { 0x1d, 0x6B, 0x43, 12 };

		[Transient]
		private readonly byte[] barcodeEndEsc;

		#endregion

		#endregion

		public override IPrinterPageSettings GetDefaultPageSettings()
		{
			return PrinterPageSettings.Default;
		}

		public override PrinterSupportedRawCommands GetSupportedRawCommands()
		{
			return EpsonT88Driver.EpsonT88SupportedRawCommands;
		}

		#region Driver functionality

		public override void StartDocument(IPrintingLayoutContext context)
		{
			// The last three bytes equal fontsEsc[F0], so the document opens in the same mode that
			// ProcessText selects for F0.
			context.Buffer.AddRange(new byte[] { 0x1b, 0x40, 0x1b, 0x21, 0x01 }); // Инициализация принтера, возвращение режимов к значениям по умолчанию
		}

		protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement, Boolean calculateOnly)
		{
			return ProcessText(context, textElement, fontsEsc, fontsSizes, EpsonT88Driver.FontAttributesEsc, calculateOnly);
		}

		public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, Int32 linesCount, Boolean calculateOnly)
		{
			// A zero count writes nothing and reports empty metrics.
			if (linesCount == 0)
				return ElementMetrics.Empty;

			// Metrics are computed only when the context cache is empty; for example, 3 lines with
			// F0 at 8 by 16 give 8 by 48. Once the cache is set, its stored value is returned as
			// is.
			if (!context.Cache.IsSet)
			{
				var font0 = fontsSizes[FontCodes.F0];
				context.Cache.Set(new ElementMetrics(font0.Width, font0.Height * linesCount));
			}
			var result = context.Cache.Metrics;

			if (!calculateOnly)
				context.Buffer.AddRange(new byte[] { 0x1b, 0x64, (byte)linesCount }); 

			return result;
		}

		protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement, Boolean calculateOnly)
		{
			// The barcode is laid out with F0's escape bytes and F0's height, here 16, cast to a
			// byte.
			return ProcessBarcode(context, barcodeElement, fontsEsc[FontCodes.F0], (Byte)fontsSizes[FontCodes.F0].Height, barcodeBeginEsc, barcodeEndEsc, calculateOnly);
		}

		protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, Boolean calculateOnly)
		{
			return ElementMetrics.Empty;
		}

		protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement, Boolean calculateOnly)
		{
			// Logo output is handed to the shared EpsonT88Driver routine, together with this
			// driver's page settings.
			return EpsonT88Driver.ProcessLogo(context, logoElement, PageSettings, calculateOnly);
		}

		protected override ElementMetrics ProcessImage(IPrintingLayoutContext context, ImageElement imageElement, Boolean calculateOnly)
		{
			// Images produce no bytes and zero metrics, which matches CanPrintImage being false.
			return ElementMetrics.Empty;
		}

		public override void ProcessPagecut(IPrintingLayoutContext context)
		{
			context.Buffer.AddRange(new byte[] { 0x1d, 0x56, 0x42, 0x00 });
		}

		#endregion		
	}	
}
