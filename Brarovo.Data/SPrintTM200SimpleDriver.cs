/*
 * Drives a reduced printer profile named "SPrint TM200 Min" by appending raw byte commands to the
 * context buffer for each parsed tape element. Compared with SPrintTM200Driver, it has its own
 * font escapes, font sizes and per-font widths, a different barcode header and different cut
 * bytes, and it reports no QR support. Like SPrintTM200Driver, it borrows code page mappings, font
 * attribute escapes, supported raw commands and logo output from EpsonT88Driver. Every Process
 * method measures the element and appends bytes only when calculateOnly is false.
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
	[DataClass("SPrintTM200SimpleDriver")]
	public class SPrintTM200SimpleDriver : PortWriterDriver
	{
		#region Properties
		
		#region Fonts settings

		/// <summary>
		/// The F0 entry also prefixes barcodes, and the feed-line and barcode code read F0 from
		/// fontsSizes, so both tables must keep that key.
		/// </summary>
		[Transient]
		private readonly Dictionary<String, byte[]> fontsEsc = new Dictionary<String, byte[]>
		{
			[FontCodes.F0] = new byte[] { 0x1B, 0x21, 0x00 },
			[FontCodes.F1] = new byte[] { 0x1B, 0x21, 0x10 },
			[FontCodes.F2] = new byte[] { 0x1B, 0x21, 0x30 },
		};

		/// <summary>
		/// F1 keeps F0's width and doubles its height, while F2 doubles both, going from 12 by 24
		/// to 24 by 48.
		/// </summary>
		[Transient]
		private readonly Dictionary<String, ElementMetrics> fontsSizes = new Dictionary<String, ElementMetrics>
		{
			[FontCodes.F0] = new ElementMetrics(12, 24),
			[FontCodes.F1] = new ElementMetrics(12, 48),
			[FontCodes.F2] = new ElementMetrics(24, 48),
		};

		[Transient]
		public override Dictionary<String, ElementMetrics> FontsSizes => fontsSizes;
		
		#endregion

		public override String Name => "SPrint TM200 Min";

		public override String Description => Properties.Resources.SPrintTM200SimpleDriverDescription;

		[Transient]
		public override Dictionary<String, String> DefaultCodePageCommandMapping => EpsonT88Driver.CodePagesToCommandMapping;

		public override void InitPrintParams(DeviceSettings settings, Int32? baseWidth)
		{
			base.InitPrintParams(settings, baseWidth);

			// These values are set after the base call, so they replace anything the base call
			// puts in these fields.
			font0Width = 48;
			font1Width = 48;
			font2Width = 24;
		}

		public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Plain866;

		public override Boolean CanPrintBarcode => true;

		public override Boolean CanPrintQrCode => false;

		public override Boolean CanPrintLogo => true;

		public override Boolean CanPrintImage => false;
		
		#region Barcode

		[Transient]
		private readonly byte[] barcodeBeginEsc = { 0x1d, 0x6B, 0x43, 13 };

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
			// Unlike SPrintTM200Driver, no font sequence follows here, so no font is selected
			// until ProcessText sends one.
			context.Buffer.AddRange(new byte[] { 0x1b, 0x40 });
		}

		protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement, Boolean calculateOnly)
		{
			return ProcessText(context, textElement, fontsEsc, fontsSizes, EpsonT88Driver.FontAttributesEsc, calculateOnly);
		}

		public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, Int32 linesCount, Boolean calculateOnly)
		{
			// Zero lines produce no bytes and empty metrics.
			if (linesCount == 0)
				return ElementMetrics.Empty;

			// Metrics are computed once, when the cache is empty; for example, 2 lines with F0 at
			// 12 by 24 give 12 by 48. A cache that is already set is reused unchanged.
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
			// The barcode uses F0's escape and F0's height, 24, cast to a byte.
			return ProcessBarcode(context, barcodeElement, fontsEsc[FontCodes.F0], (Byte)fontsSizes[FontCodes.F0].Height, barcodeBeginEsc, barcodeEndEsc, calculateOnly);
		}

		protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, Boolean calculateOnly)
		{
			// QR codes produce no bytes and zero metrics, which matches CanPrintQrCode being
			// false.
			return ElementMetrics.Empty;
		}

		protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement, Boolean calculateOnly)
		{
			// Logo output is delegated to EpsonT88Driver, using this driver's page settings.
			return EpsonT88Driver.ProcessLogo(context, logoElement, PageSettings, calculateOnly);
		}

		protected override ElementMetrics ProcessImage(IPrintingLayoutContext context, ImageElement imageElement, Boolean calculateOnly)
		{
			return ElementMetrics.Empty;
		}

		public override void ProcessPagecut(IPrintingLayoutContext context)
		{
			// These bytes match SPrintTM200Driver's cut command in their first two bytes and
			// differ in the last two.
			context.Buffer.AddRange(new byte[] { 0x1d, 0x56, 0x41, 0x03 });
		}

		#endregion		
	}
}
