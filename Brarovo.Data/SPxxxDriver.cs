/*
 * Drives a printer family whose name and description come from resources, and whose byte commands
 * are defined here rather than borrowed from EpsonT88Driver: fonts, bold, reverse and underline
 * attributes, code page selection, feed, cut and logo. Two static tables are shared by every
 * instance: a code-page-to-command map used as DefaultCodePageCommandMapping, and a set of
 * optional raw commands returned by GetSupportedRawCommands. As with the other port writer
 * drivers, each Process method returns metrics and appends to context.Buffer only when
 * calculateOnly is false. Barcodes, QR codes and images are reported as unsupported, and no
 * barcode or QR processing is overridden here.
 */
using System;
using System.Collections.Generic;
using Brarovo.Common.Localization;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Fonts;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("SPxxxDriver")]
	public class SPxxxDriver : PortWriterDriver
	{
		#region Properties
	
		public override String Name => Properties.Resources.SPxxxDriverName;
		
		public override String Description => Properties.Resources.SPxxxDriverDescription;

		#region Fonts settings

		/// <summary>
		/// ProcessText uses these escapes together with fontsSizes, so the two dictionaries must
		/// keep the same keys.
		/// </summary>
		[Transient]
		private readonly Dictionary<String, byte[]> fontsEsc = new Dictionary<String, byte[]>
		{
			[FontCodes.F0] = new byte[] { 0x1B, 0x4D, 0x14 },
			[FontCodes.F1] = new byte[] { 0x1B, 0x3A, 0x14 },
			[FontCodes.F2] = new byte[] { 0x1B, 0x50, 0x0E },
		};

		/// <summary>
		/// All three fonts share a height of 9 while their widths grow from 10 to 18 to 24. Feed
		/// lines are measured with F0.
		/// </summary>
		[Transient]
		private readonly Dictionary<String, ElementMetrics> fontsSizes = new Dictionary<String, ElementMetrics>
		{
			[FontCodes.F0] = new ElementMetrics(10, 9),
			[FontCodes.F1] = new ElementMetrics(18, 9),
			[FontCodes.F2] = new ElementMetrics(24, 9),
		};

		[Transient]
		public override Dictionary<String, ElementMetrics> FontsSizes => fontsSizes;
		
		#endregion

		#region FontAttributesEsc

		/// <summary>
		/// The italic entries are null, so ProcessText gets no italic sequences from this driver.
		/// </summary>
		[Transient]
		private readonly FontAttributesEsc fontAttributesEsc = new FontAttributesEsc(boldSet:     new byte[] { 0x1B, 0x45 }, //X1 ON (Bold) 
																					 boldCancel:    new byte[] { 0x1B, 0x46 }, //X1 OFF (Cancel bold) 
																					 italicSet:   null, //Italic isn't supported
                                                                                     italicCancel:  null, //Italic isn't supported
    																				 reverseSet:  new byte[] { 0x1B, 0x34 }, //X1 ON (horizontal double) https://cgi.samsung-printer.com/elcom/omr/elcom_onlinemanual/english/chapter_3_you_can_use_setting_for_printing_this_printer/manual_setting1/pitch.htm 
    																				 reverseCancel: new byte[] { 0x1B, 0x35 }, //X1 OFF (horizontal double) 
    																				 underlineSet:  new byte[] { 0x1B, 0x2D, 0x01 }, //QQ ON (vertical double) 
    																				 underlineCancel: new byte[] { 0x1B, 0x2D, 0x00 }); //QQ OFF (vertical double) 

		#endregion

		/// <summary> Соответствие кодовых страниц у разных производителей принтеров. </summary>
		[Transient]
		public static readonly Dictionary<String, String> CodePagesToCommandMapping = new Dictionary<String, String>
		{
		    ["437"]  = "1B 1D 74 01",
		    ["737"]  = "1B 1D 74 0F",
		    ["772"]  = "1B 1D 74 13",
		    ["774"]  = "1B 1D 74 14",
		    ["851"]  = "1B 1D 74 10",
		    ["852"]  = "1B 1D 74 05",
		    ["855"]  = "1B 1D 74 0B",
		    ["857"]  = "1B 1D 74 0C",
		    ["858"]  = "1B 1D 74 04",
		    ["860"]  = "1B 1D 74 06",
		    ["861"]  = "1B 1D 74 07",
		    ["862"]  = "1B 1D 74 0D",
		    ["863"]  = "1B 1D 74 08",
		    ["864"]  = "1B 1D 74 0E",
		    ["865"]  = "1B 1D 74 09",
		    ["866"]  = "1B 1D 74 0A",
		    ["869"]  = "1B 1D 74 11",
		    ["874"]  = "1B 1D 74 15",
		    ["928"]  = "1B 1D 74 12",
		    ["1250"] = "1B 1D 74 21",
		    ["1251"] = "1B 1D 74 22",
		    ["1252"] = "1B 1D 74 20"
		};

		/// <summary>
		/// Four of the constructor's arguments are null, followed by two option lists. In the first
		/// list only the short beep is flagged true. The external port 0 command appears in both
		/// lists but is flagged true only in the second.
		/// </summary>
		[Transient]
		public static PrinterSupportedRawCommands SPxxxSupportedRawCommands = new PrinterSupportedRawCommands(
			null,
			null,
			null,
			null,
			new List<PrinterRawCommandOption>
			{
				new PrinterRawCommandOption("1B 28 37 30", Properties.Resources.StartSignalBeep, false),
				new PrinterRawCommandOption("1B 28 37 31", Properties.Resources.ShortSignalBeep, true),
				new PrinterRawCommandOption("1B 28 37 32", Properties.Resources.ErrorSignalBeep, false),
				new PrinterRawCommandOption("1B 70 00 00 00", Properties.Resources.PrinterExternalPort0, false)
			},
			new List<PrinterRawCommandOption>
			{
				new PrinterRawCommandOption("1B 70 00 00 00", Properties.Resources.PrinterExternalPort0, true)
			}
		);

		public override void InitPrintParams(DeviceSettings settings, Int32? baseWidth)
		{
			// The widths are assigned after the base call, so these values are the ones left in
			// the fields.
			base.InitPrintParams(settings, baseWidth);

			font0Width = 42;
			font1Width = 23;
			font2Width = 17;
		}

		public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Plain866;

		/// <summary>
		/// Keys are code page numbers written as strings, and values are space-separated hex byte
		/// strings. In the map these point to, every entry shares the same three-byte prefix and
		/// differs only in its last byte.
		/// </summary>
		[Transient]
		public override Dictionary<String, String> DefaultCodePageCommandMapping => CodePagesToCommandMapping;

		public override Boolean CanPrintBarcode => false;
		
		public override Boolean CanPrintQrCode => false;
		
		public override Boolean CanPrintLogo => true;
		
		public override Boolean CanPrintImage => false;

		#endregion		

		public override IPrinterPageSettings GetDefaultPageSettings()
		{
			return PrinterPageSettings.Default;
		}

		public override PrinterSupportedRawCommands GetSupportedRawCommands()
		{
			// The same static instance is returned on every call, so any change made to it is seen
			// by every caller.
			return SPxxxSupportedRawCommands;
		}

		#region Driver functionality

		public override void StartDocument(IPrintingLayoutContext context)
		{
			context.Buffer.AddRange(new byte[] { 0x1b, 0x40 }); // Инициализация принтера, возвращение режимов к значениям по умолчанию
		}

		protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement, Boolean calculateOnly)
		{
			return ProcessText(context, textElement, fontsEsc, fontsSizes, fontAttributesEsc, calculateOnly);
		}

		public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, Int32 linesCount, Boolean calculateOnly)
		{
			// A zero count produces no bytes and empty metrics.
			if (linesCount == 0)
				return ElementMetrics.Empty;

			// The metrics are computed only when the cache is empty; for example, 3 lines with F0
			// at 10 by 9 give 10 by 27. A cache that is already set is returned unchanged.
			if (!context.Cache.IsSet)
			{
				var font0 = fontsSizes[FontCodes.F0];
				context.Cache.Set(new ElementMetrics(font0.Width, font0.Height * linesCount));
			}
			var result = context.Cache.Metrics;

			if (!calculateOnly)
				context.Buffer.AddRange(new byte[] { 0x1b, 0x61, (byte) linesCount }); 

			return result;
		}

		public override void ProcessPagecut(IPrintingLayoutContext context)
		{
			// The same six bytes are appended on every call, whatever the context holds.
			context.Buffer.AddRange(new byte[] { 0x1b, 0x4a, 0x40, 0x1b, 0x64, 0x01 });
		}

		protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement, Boolean calculateOnly)
		{
			// The metrics are fixed at the full content width and a height of 100, whatever the
			// logo contains. They are returned in both passes.
			var logoMetrics = new ElementMetrics(PageSettings.ContentWidth, 100);
			if(!calculateOnly)
				context.Buffer.AddRange(new byte[] { 0x0a, 0x1b, 0x1c, 0x70, Convert.ToByte(logoElement.LogoId), 0x00}); 

			return logoMetrics;
		}

		#endregion		
	}	
}
