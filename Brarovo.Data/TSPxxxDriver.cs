/*
 * Turns parsed receipt elements into the printer's byte commands. Each element method has two
 * modes: with calculateOnly it only returns the element's size, and otherwise it also appends
 * commands to context.Buffer. The size is computed once into context.Cache and reused, so a
 * measuring pass and a later printing pass agree. Text goes to the shared
 * PrinterDriver.ProcessText with this driver's font tables, while barcodes and QR codes also need
 * an image helper resolved from the DI container. Images are not printed, and logos are only
 * referenced by id.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Print.Image;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер для принтеров Star TSPxxx.<br/>
	/// GenerateSchema: ALTER
	/// </summary>
	[DataClass("TSPxxxDriver")]
	public class TSPxxxDriver : PortWriterDriver
	{
		/// <inheritdoc/>
		[Transient]
		public override Dictionary<string, string> DefaultCodePageCommandMapping => CodepagesToCommandMapping;

		/// <inheritdoc/>
		[Transient]
		public override Dictionary<string, ElementMetrics> FontsSizes => fontsSizes;

		/// <summary>Код драйвера</summary>
		public override string Name => Resources.TSPxxxDriverName;

		/// <summary>Описание драйвера</summary>
		public override string Description => Resources.TSPxxxDriverDescription;

		/// <inheritdoc/>
		public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Codepage;

		/// <inheritdoc/>
		public override bool CanPrintBarcode => true;

		/// <inheritdoc/>
		public override bool CanPrintQrCode => true;

		/// <inheritdoc/>
		public override bool CanPrintLogo => true;

		/// <inheritdoc/>
		public override bool CanPrintImage => false;

		/// <inheritdoc/>
		public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
		{
			// The base initialization runs first, so the three font widths set after it replace
			// whatever values the base assigned.
			base.InitPrintParams(settings, baseWidth);
			font0Width = 48;
			font1Width = 38;
			font2Width = 19;
		}

		/// <inheritdoc/>
		public override IPrinterPageSettings GetDefaultPageSettings() => PrinterPageSettings.Default;

		/// <inheritdoc/>
		public override PrinterSupportedRawCommands GetSupportedRawCommands() => SPxxxDriver.SPxxxSupportedRawCommands;

		/// <inheritdoc/>
		public override void StartDocument(IPrintingLayoutContext context)
		{
			//Инициализация печати
			context.Buffer.AddRange(new byte[] { 0x1B, 0x40 });
		}

		/// <inheritdoc/>
		protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement, bool calculateOnly) =>
			PrinterDriver.ProcessText(context, textElement, fontsEsc, fontsSizes, fontAttributesEsc, calculateOnly);

		/// <inheritdoc/>
		public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly)
		{
			// A zero count writes nothing and yields empty metrics, so no size is cached either.
			if (linesCount == 0) return ElementMetrics.Empty;
			if (!context.Cache.IsSet)
			{
				// The feed height is taken from font f0, times the line count; for example, 3
				// lines give metrics 12 wide and 72 high.
				var fontSize = fontsSizes["f0"];
				context.Cache.Set(new ElementMetrics(fontSize.Width, fontSize.Height * linesCount));
			}
			ElementMetrics metrics = context.Cache.Metrics;

			if (calculateOnly) return metrics;
			// The count is cast to a byte, so it is sent as a single byte.
			context.Buffer.AddRange(new byte[] { 0x1B, 0x61, (byte)linesCount });
			return metrics;
		}

		/// <inheritdoc/>
		protected override ElementMetrics ProcessBarcode(IPrintingLayoutContext context, BarcodeElement barcodeElement, bool calculateOnly)
		{
			// Without a resolved image helper the size cannot be computed, so the barcode is
			// skipped and no bytes are written.
			if (ImageHelper == null) return ElementMetrics.Empty;
			if (!context.Cache.IsSet)
			{
				context.Cache.Set(ImageHelper.CalcEan13BarcodeSize(barcodeElement, 3));
			}
			ElementMetrics metrics = context.Cache.Metrics;

			if (calculateOnly) return metrics;
			// The alignment byte is looked up by the element's Align text and sent before the
			// barcode.
			byte align = AlignsEsc012[barcodeElement.Align];
			// IsHri selects 2, and its absence selects 1, in the parameter byte that follows.
			byte hri = barcodeElement.IsHri ? (byte)2 : (byte)1;
			// The bar height sent is the cached metrics height cast to a byte, so the printed
			// height matches what the measuring pass reported.
			context.Buffer.AddRange(new byte[] { 0x1B, 0x1D, 0x61, align, 0x1B, 0x4D, 0x1B, 0x69, 0, 0, 0x1B, 0x62, 3, hri, 2, (byte)metrics.Height });
			context.Buffer.AddRange(context.Encoding.GetBytes(barcodeElement.Barcode));
			// A fixed byte is appended right after the encoded barcode data.
			context.Buffer.Add(0x1E);
			// Alignment is reset to left only when it was changed, so later elements are not
			// printed with the barcode's alignment.
			if (barcodeElement.Align != "left")
				context.Buffer.AddRange(new byte[] { 0x1B, 0x1D, 0x61, AlignsEsc012["left"] });
			return metrics;
		}

		/// <inheritdoc/>
		protected override ElementMetrics ProcessQrCode(IPrintingLayoutContext context, QrCodeElement qrCodeElement, bool calculateOnly)
		{
			if (ImageHelper == null) return ElementMetrics.Empty;
			// An unknown size falls back to "normal"; since qrModuleSizes holds "normal", the
			// throw can only happen if that entry is removed. A null Size makes TryGetValue itself
			// throw ArgumentNullException.
			if (!qrModuleSizes.TryGetValue(qrCodeElement.Size, out byte moduleSize) && !qrModuleSizes.TryGetValue("normal", out moduleSize))
				throw new ArgumentOutOfRangeException(nameof(qrCodeElement));
			if (!context.Cache.IsSet)
			{
				// A one-module quiet zone, as the label printer drivers (Tspl, Zpl2) keep around a code of normal size.
				var metrics = ImageHelper.CalcQrCodeSizeWithMargins(qrCodeElement, moduleSize, 1);
				// The QR image is built at the width computed with margins, and that image, not
				// just its size, is stored in the cache.
				MonoImage qrImage = ImageHelper.CreateQrCodeFromElement(qrCodeElement, metrics.Width);
				// Two units of vertical margin are added above and below, so the reported height
				// exceeds the code's own height by 4.
				qrImage.Metrics = qrImage.Metrics.AddMarginsVert(2, 2);
				context.Cache.Set(qrImage);
			}
			ElementMetrics metrics2 = context.Cache.Metrics;

			if (calculateOnly) return metrics2;

			// An unknown correction level falls back to the "medium" entry before the level is
			// sent as a character byte.
			if (!CorrectionMap0123.TryGetValue(qrCodeElement.Correction, out char correction) && !CorrectionMap0123.TryGetValue("medium", out correction))
				throw new ArgumentOutOfRangeException(nameof(qrCodeElement));
			// The data length is sent as two bytes, low byte first; for example, 300 characters
			// give ecLow 44 and ecHigh 1.
			byte ecLow = (byte)qrCodeElement.QrCode.Length;
			byte ecHigh = (byte)(qrCodeElement.QrCode.Length >> 8);
			context.Buffer.AddRange(new byte[] { 0x1B, 0x1D, 0x61, AlignsEsc012[qrCodeElement.Align], 0x1B, 0x1D, 0x79, 0x53, 0x30, 0x02, 0x1B, 0x1D, 0x79, 0x53, 0x32, moduleSize, 0x1B, 0x1D, 0x79, 0x53, 0x31, (byte)correction, 0x1B, 0x1D, 0x79, 0x44, 0x31, 0x00, ecLow, ecHigh });
			context.Buffer.AddRange(context.Encoding.GetBytes(qrCodeElement.QrCode));
			context.Buffer.AddRange(new byte[] { 0x1B, 0x1D, 0x79, 0x49, 0x1B, 0x1D, 0x79, 0x50, 0x1B, 0x49, 0x0A, 0x00 });
			// As with barcodes, left alignment is restored only when another alignment was used.
			if (qrCodeElement.Align != "left")
				context.Buffer.AddRange(new byte[] { 0x1B, 0x1D, 0x61, AlignsEsc012["left"] });
			return metrics2;
		}

		/// <inheritdoc/>
		public override void ProcessPagecut(IPrintingLayoutContext context)
		{
			//Нарезка
			context.Buffer.AddRange(new byte[] { 0x1B, 0x4A, 0x40, 0x1B, 0x64, 0x01 });
		}

		/// <inheritdoc/>
		protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement, bool calculateOnly)
		{
			//Так-то предполагается, что логотипы предварительно загружаются в специфичном бинарном формате, который мы вряд ли в осилим, поэтому - обёртка
			if (!context.Cache.IsSet)
			{
				// The logo's real size is not known here, so a fixed size is reported: the page
				// content width and a height of 100.
				context.Cache.Set(new ElementMetrics(PageSettings.ContentWidth, 100));
			}
			ElementMetrics metrics = context.Cache.Metrics;

			if (calculateOnly) return metrics;
			// Only the logo's id is sent. Convert.ToByte throws if LogoId does not convert to a
			// value from 0 to 255.
			context.Buffer.AddRange(new byte[] { 0x1B, 0x1C, 0x70, Convert.ToByte(logoElement.LogoId), 0 });
			return metrics;
		}

		/// <inheritdoc/>
		protected override ElementMetrics ProcessImage(IPrintingLayoutContext context, ImageElement imageElement, bool calculateOnly)
		{
			// This matches CanPrintImage being false: images take no space and produce no bytes.
			return ElementMetrics.Empty;
        }

        /// <summary>
        /// Command prefixes per font key. The keys f0, f1 and f2 must match those in fontsSizes,
        /// because ProcessText receives both tables together.
        /// </summary>
        [Transient]
        readonly Dictionary<string, byte[]> fontsEsc = new Dictionary<string, byte[]> { { "f0", new byte[] { 0x1B, 0x4D, 0x1B, 0x69, 0x00, 0x00 } }, { "f1", new byte[] { 0x1B, 0x50, 0x1B, 0x69, 0x01, 0x00 } }, { "f2", new byte[] { 0x1B, 0x50, 0x1B, 0x69, 0x01, 0x01 } } };
		/// <summary>
		/// Character cell size per font key. The f0 entry also sets the height that
		/// ProcessFeedLines reports.
		/// </summary>
		[Transient]
		readonly Dictionary<string, ElementMetrics> fontsSizes = new Dictionary<string, ElementMetrics> { { "f0", new ElementMetrics(12, 24) }, { "f1", new ElementMetrics(15, 48) }, { "f2", new ElementMetrics(30, 48) } };
		[Transient]
		readonly FontAttributesEsc fontAttributesEsc = new FontAttributesEsc(new byte[] { 0x1b, 0x45 }, new byte[] { 0x1b, 0x46 }, null, null, new byte[] { 0x0f }, new byte[] { 0x12 }, new byte[] { 0x1B, 0x2D, 0x01 }, new byte[] { 0x1B, 0x2D, 0x00 });
		/// <summary>
		/// QR module size byte per size name. The "normal" entry is the fallback that ProcessQrCode
		/// relies on.
		/// </summary>
		[Transient]
		readonly Dictionary<string, byte> qrModuleSizes = new Dictionary<string, byte> { { "tiny", 1 }, { "small", 3 }, { "normal", 5 }, { "large", 7 }, { "extralarge", 8 } };

        /// <summary>
        /// The helper is resolved from the container on each access, so a missing registration
        /// shows up as null at each barcode or QR call.
        /// </summary>
        private static IImageHelper ImageHelper => DiHelper.Container.Resolve<IImageHelper>();

        /// <summary>Список поддерживаемых команд для внешнего порта прибора</summary>
        [Transient]
        private readonly List<(string escCommand, string description, bool allTypesSupported)> supportedBellAndPulseCommands =
            new List<(string, string, bool)> { (escCommand: "1B 07 14 14 07", description: Resources.PrinterExternalPort, allTypesSupported: true) };

        /// <summary>Настройка с мапингом кодовых страниц, возможных на данной модели принтера, к соответствующим командам смены кодовой страницы</summary>
        [Transient]
        private static readonly Dictionary<string, string> CodepagesToCommandMapping = new Dictionary<string, string>
        {
            {"437", "1B 1D 74 01"},
            {"737", "1B 1D 74 0F"},
            {"772", "1B 1D 74 13"},
            {"774", "1B 1D 74 14"},
            {"775", "1B 1D 74 30"},
            {"850", "1B 1D 74 02"},
            {"852", "1B 1D 74 05"},
            {"855", "1B 1D 74 0B"},
            {"857", "1B 1D 74 0C"},
            {"860", "1B 1D 74 06"},
            {"861", "1B 1D 74 07"},
            {"862", "1B 1D 74 0D"},
            {"863", "1B 1D 74 08"},
            {"864", "1B 1D 74 0E"},
            {"865", "1B 1D 74 09"},
            {"866", "1B 1D 74 0A"},
            {"869", "1B 1D 74 11"},
            {"874", "1B 1D 74 15"},
            {"1250", "1B 1D 74 21"},
            {"1251", "1B 1D 74 22"},
            {"1252", "1B 1D 74 20"},
            {"1257", "1B 1D 74 23"},
            {"1001", "1B 1D 74 48"},
            {"2001", "1B 1D 74 49"},
            {"3001", "1B 1D 74 4A"},
            {"3002", "1B 1D 74 4B"},
            {"3011", "1B 1D 74 4C"},
            {"3012", "1B 1D 74 4D"},
            {"3021", "1B 1D 74 4E"},
            {"3041", "1B 1D 74 4F"},
            {"3840", "1B 1D 74 40"},
            {"3841", "1B 1D 74 41"},
            {"3842", "1B 1D 74 42"},
            {"3843", "1B 1D 74 43"},
            {"3844", "1B 1D 74 44"},
            {"3845", "1B 1D 74 45"},
            {"3846", "1B 1D 74 46"},
            {"3847", "1B 1D 74 47"}
        };
    }
}
