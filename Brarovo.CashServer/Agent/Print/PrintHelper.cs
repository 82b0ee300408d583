/*
 * Chooses per-printer font and character widths and uses them to lay out cheque and document
 * markup on a virtual tape before encoding it for printing. FontWidthProviderFactory picks a width
 * provider by driver type. PrintHelper builds a FontPack from the driver's widths, the stored
 * device record or that provider's default. Cheque text goes through the device service's
 * before-format handler, tape printing and formatting, the after-format handler, then the XML and
 * agent-string encoders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.Fonts;
using Brarovo.Framework.Common.Text;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using CashRegister = Brarovo.CashServer.Data.CashRegister;

namespace Brarovo.CashServer.Agent.Print
{
	/// <summary>
	/// Providers are either shared static instances that differ only in default width, or are built
	/// per call from a driver and device id.
	/// </summary>
	public static class FontWidthProviderFactory
	{
		//Для полного отчета должна быть своя ширина шрифтов
		public static readonly IFontWidthProvider FullReportTapeProvider = new FullReportTapeWidthProvider();

		public static readonly IFontWidthProvider VirtualPrinterTapeProvider = new VirtualPrinterTapeWidthProvider();

		public static readonly IFontWidthProvider FilePrinterProvider = new FilePrinterWidthProvider();

		const string InvalidFontWidthMessage = "Font width must be greater than zero. Current value = {0}, source = '{1}'";

		public static IFontWidthProvider GetProvider(PrinterDriver driver, Guid deviceId, bool isFiscal)
		{
			// Spark is matched first. A non-virtual cheque printer that cannot use font sizes
			// takes its widths from the cash register record, and any other driver gets the
			// default provider.
			if (driver is SparkDriver)
				return new SparkFontWidthProvider(driver, isFiscal);
			if (driver is ChequePrinterDriver chequePrinterDriver &&
				!chequePrinterDriver.IsVirtual() &&
				!chequePrinterDriver.CanUseFontSizes)
				return new CashRegisterFontWidthProvider(driver, deviceId);

			return new DefaultFontWidthProvider(driver, deviceId);
		}

		internal abstract class FontWidthProvider : IFontWidthProvider
		{
			/// <summary>
			/// Every width starts at 40 and stays there unless a subclass constructor overwrites
			/// it.
			/// </summary>
			private const int DefaultFontWidth = 40;

			protected int Font0Width = DefaultFontWidth;
			protected int Font1Width = DefaultFontWidth;
			protected int Font2Width = DefaultFontWidth;
			protected int DefaultWidth = DefaultFontWidth;
			protected int BarcodeWidth = DefaultFontWidth;

			public int GetFont0Width() => Font0Width;

			public int GetFont1Width() => Font1Width;

			public int GetFont2Width() => Font2Width;

			public int GetBarcodeWidth() => BarcodeWidth;

			public int GetDefaultWidth() => DefaultWidth;
		}

		private sealed class DefaultFontWidthProvider : FontWidthProvider
		{
			public DefaultFontWidthProvider(PrinterDriver driver, Guid deviceId)
			{
				// An OPOS driver is swapped for the driver stored on the device record, when that
				// is a PrinterDriver, so widths come from the configured device.
				var realDriver = driver is OPOSPrinterDriver ? PrintHelper.GetDeviceDriver(driver, deviceId) : driver;
				// Widths are validated only for drivers that can print; for others they are copied
				// as they are, even when zero or negative.
				if (PrintHelper.DeviceCanPrint(realDriver))
				{
					if (realDriver.Font0Width <= 0)
						throw new InvalidOperationException(string.Format(InvalidFontWidthMessage, realDriver.Font0Width, realDriver.Name));
					if (realDriver.Font1Width <= 0)
						throw new InvalidOperationException(string.Format(InvalidFontWidthMessage, realDriver.Font1Width, realDriver.Name));
					if (realDriver.Font2Width <= 0)
						throw new InvalidOperationException(string.Format(InvalidFontWidthMessage, realDriver.Font2Width, realDriver.Name));
				}
				Font0Width = realDriver.Font0Width;
				Font1Width = realDriver.Font1Width;
				Font2Width = realDriver.Font2Width;
				BarcodeWidth = realDriver.Font0Width;
			}
		}

		private sealed class CashRegisterFontWidthProvider : FontWidthProvider
		{
			public CashRegisterFontWidthProvider(PrinterDriver driver, Guid deviceId)
			{
				// All four widths equal the register's character count, so 42 gives 42 for every
				// font and the barcode.
				var realDevice = ServiceFactory.Instance.ServerEntities.Get<CashRegister>(deviceId);
				if (PrintHelper.DeviceCanPrint(driver) && realDevice.CharCount <= 0)
					throw new InvalidOperationException(string.Format(InvalidFontWidthMessage, realDevice.CharCount, realDevice.FriendlyName));
				Font0Width = realDevice.CharCount;
				Font1Width = realDevice.CharCount;
				Font2Width = realDevice.CharCount;
				BarcodeWidth = realDevice.CharCount;
			}
		}

		//Специфика обрезки в Spark в фискальном режиме. В нефискальном нет.
		private sealed class SparkFontWidthProvider : FontWidthProvider
		{
			/// <summary>
			/// Subtracted from each font width in fiscal mode only.
			/// </summary>
			private const int NonfiscalWidthtLack = 6;

			public SparkFontWidthProvider(PrinterDriver driver, bool isFiscal = true)
			{
				if (driver.Font0Width <= 0)
					throw new InvalidOperationException(string.Format(InvalidFontWidthMessage, driver.Font0Width, driver.Name));
				if (driver.Font1Width <= 0)
					throw new InvalidOperationException(string.Format(InvalidFontWidthMessage, driver.Font1Width, driver.Name));
				if (driver.Font2Width <= 0)
					throw new InvalidOperationException(string.Format(InvalidFontWidthMessage, driver.Font2Width, driver.Name));
				// Non-fiscal mode keeps the driver widths; fiscal mode reduces each one by 6, so a
				// driver font of 48 becomes 42.
				if (!isFiscal) {
					Font0Width = driver.Font0Width;
					Font1Width = driver.Font1Width;
					Font2Width = driver.Font2Width;
				} 
				else 
				{
					Font0Width = driver.Font0Width - NonfiscalWidthtLack;
					Font1Width = driver.Font1Width - NonfiscalWidthtLack;
					Font2Width = driver.Font2Width - NonfiscalWidthtLack;
				}
				// The barcode uses the unreduced font 0 width in both modes.
				BarcodeWidth = driver.Font0Width;
			}
		}

		/// <summary>
		/// Only the default width changes here; the font widths stay at 40.
		/// </summary>
		internal sealed class FullReportTapeWidthProvider : FontWidthProvider
		{
			public FullReportTapeWidthProvider() => DefaultWidth = 50;
		}

		private sealed class VirtualPrinterTapeWidthProvider : FontWidthProvider
		{
			public VirtualPrinterTapeWidthProvider() => DefaultWidth = 40;
		}

		private sealed class FilePrinterWidthProvider : FontWidthProvider
		{
			public FilePrinterWidthProvider() => DefaultWidth = 60;
		}
	}

	public static class PrintHelper
	{
		static readonly LogWrapper LogWrapper = new LogWrapper(typeof(PrintHelper));

		private static ILog Log => LogWrapper.Log;

		/// <summary>
		/// Returns the cheque as XML and as an agent string. The before-format handler runs only
		/// when the node has child elements, and the after-format handler runs only when formatting
		/// produced lines. The provider and font pack are created before the try, so an
		/// invalid-width exception reaches the caller. Failures inside the try yield an empty doc
		/// element and an empty string.
		/// </summary>
		public static (XElement cheque, string agentCheque) FormatChequeTextForCashRegister(XElement node, ICashRegister cashRegister, PrinterDriver driver)
		{
			if (node == null)
				throw new ArgumentNullException(nameof(node));
			if (cashRegister == null)
				throw new ArgumentNullException(nameof(cashRegister));
			if (driver == null)
				throw new ArgumentNullException(nameof(driver));

			var devices = ServiceFactory.Instance.Devices;

			var beforeFormatted = node.HasElements
				? InvokeChequeTextFormatHandler(
					node,
					document => devices.BeforeFormatDocument(cashRegister, document),
					nameof(devices.BeforeFormatDocument))
				: node;

			// Fiscal widths are requested, so a Spark driver gets its reduced widths.
			var tape = new Tape(
				GetFontPack(driver, cashRegister.Id, FontWidthProviderFactory.GetProvider(driver, cashRegister.Id, true)),
				GetCharWidthProvider(driver));

			try
			{
				tape.Print(beforeFormatted, TagSets.Full);

				// The formatted lines are re-wrapped under a fresh doc element, so handlers and
				// encoders see a single root.
				var formattedDocument = new XElement(
					TagDoc.Instance.Name,
					tape.Format().Elements());

				if (formattedDocument.HasElements)
				{
					formattedDocument = InvokeChequeTextFormatHandler(
						formattedDocument,
						formatted => devices.AfterFormatDocument(cashRegister, formatted),
						nameof(devices.AfterFormatDocument));
				}

				var cheque = MarkupEncoderFactory.XmlEncoder.Encode(formattedDocument);
				cheque.ToString();

				var agentCheque = MarkupEncoderFactory.XmlToAgentStringEncoder.Encode(formattedDocument);

				return (cheque, agentCheque);
			}
			catch (Exception e)
			{
				Log.Warn("Cheque text markup cannot be formatted or encoded, cheque text is skipped.", e);

				return (new XElement(TagDoc.Instance.Name), string.Empty);
			}
		}

		/// <summary>
		/// Runs a device handler on a copy, so a handler that mutates its input leaves the original
		/// intact for fallback. A throwing handler or a null result returns the original; a root
		/// named 'nodoc' drops the text as an empty doc element.
		/// </summary>
		internal static XElement InvokeChequeTextFormatHandler(
			XElement document,
			Func<XElement, XElement> handler,
			string handlerName)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));

			XElement formatted;

			try
			{
				formatted = handler(new XElement(document));
			}
			catch (Exception e)
			{
				Log.Error($"{handlerName} handler failed while formatting cheque text, original markup is used.", e);
				return document;
			}

			if (formatted == null)
				return document;

			if (formatted.Name.LocalName == "nodoc")
			{
				Log.Info($"{handlerName} handler returned 'nodoc' for cheque text, cheque text is dropped.");
				return new XElement(TagDoc.Instance.Name);
			}

			return formatted;
		}

		/// <summary>
		/// For drivers that can print, all three driver widths are used when each is positive.
		/// Otherwise a cash register device gives its character count for font 0 and half of it for
		/// fonts 1 and 2 (42 gives 42, 21, 21). Failing both, the provider's default width fills
		/// the pack.
		/// </summary>
		public static FontPack GetFontPack(PrinterDriver driver, Guid deviceId, IFontWidthProvider fontWidthProvider)
		{
			if (DeviceCanPrint(driver))
			{
				//Если ширина шрифтов в драйвере не задана, ширину шрифта берем из настроек устройства
				if (driver.Font0Width > 0 && driver.Font1Width > 0 && driver.Font2Width > 0)
					return FontPack.CreateFullFontPack(driver.Font0Width, driver.Font1Width, driver.Font2Width);
				if (ServiceFactory.Instance.ServerEntities.Get<IAgentDevice>(deviceId) is CashRegister realDevice)
					return FontPack.CreateFullFontPack(realDevice.CharCount, realDevice.CharCount / 2, realDevice.CharCount / 2);
			}
			return FontPack.CreateFullFontPack(fontWidthProvider.GetDefaultWidth());
		}

		public static bool DeviceCanPrint(PrinterDriver driver)
		{
			// Port-writer and OPOS drivers count as printing, and a cheque printer driver counts
			// only when CanPrint is true. Any other type, or null, gives false.
			return driver is PortWriterDriver || driver is OPOSPrinterDriver || (driver as ChequePrinterDriver)?.CanPrint == true;
		}

		/// <summary>
		/// Используется для OPOS, потому что девайс не знает, что он OPOS, пока ему не сказали, что он OPOS
		/// </summary>
		internal static PrinterDriver GetDeviceDriver(PrinterDriver driver, Guid deviceId)
		{
			var device = ServiceFactory.Instance.ServerEntities.Get<IAgentDevice>(deviceId);
			// Falls back to the passed driver when the device's driver is not a PrinterDriver.
			return device.Driver as PrinterDriver ?? driver;
		}

		public static ICharWidthProvider GetCharWidthProvider(PrinterDriver printerDriver) =>
			printerDriver is PortWriterDriver
				? CharWidthProviderFactory.Monospace
				: CharWidthProviderFactory.DefaultCharWidthProvider;

		public static IFontWidthProvider GetFontWidthProvider(PrinterDriver printerDriver, Guid deviceId, bool isFiscal = true) =>
			FontWidthProviderFactory.GetProvider(printerDriver, deviceId, isFiscal);

		/// <summary>
		/// Prints the markup with the given tag set, collects the formatted lines under one doc
		/// element and returns its XML encoding. The caller supplies the tape's fonts and character
		/// widths.
		/// </summary>
		public static XElement FormatDocument(Tape tape, XElement documentMarkup, Dictionary<string, ITag> tags)
		{
			tape.Print(documentMarkup, tags);
			var lines = tape.Format().Elements();
			var document = new XElement(TagDoc.Instance.Name);
			foreach (var line in lines)
			{
				document.Add(line);
			}
			return MarkupEncoderFactory.XmlEncoder.Encode(document);
		}

		public static XElement GetXDocument(XElement document)
		{
			// Escapes in place, so the returned element is the same instance.
			XmlStringHelper.EscapeInvalidXmlCharacters(document);
			return document;
		}

		//Следующий метод призван сделать из того, что напечатано программой печати на принтере по умолчанию,
		//то есть на PORT, то же самое, как если бы это напечатали на всех программно управляемых принтерах
		public static XElement FormatDocumentOnDefaultPrinter(XElement documentMarkup, ILog log)
		{
			// Handlers receive a null register here. An exception from this call is not caught.
			var beforeFormatted = ServiceFactory.Instance.Devices.BeforeFormatDocument(null, documentMarkup);
			var agentParameters = PrinterDriverParameters.Default;
			var fontPack = new FontPack(new Font { Width = agentParameters.Font0Width },
				new Font { Width = agentParameters.Font1Width },
				new Font { Width = agentParameters.Font2Width })
			{
				BarCode = new BarCodeFont(),
				QRCode = new QRCodeFont()
			};
			// The widths come from the default driver parameters and are laid out on a monospaced
			// tape.
			var tape = new Tape(fontPack, CharWidthProviderFactory.Monospace, true);
			XElement result;
			// If the handled markup fails to format, the original markup is formatted instead; a
			// second failure propagates.
			try
			{
				result = FormatDocument(tape, beforeFormatted, TagSets.Full);
			}
			catch (Exception)
			{
				log.Error("Error formatting external markup, going back to printing original document markup.");
				result = FormatDocument(tape, documentMarkup, TagSets.Full);
			}
			return ServiceFactory.Instance.Devices.AfterFormatDocument(null, result);
		}

		public static bool IsRightToLeftSupported(DeviceSettings settings)
		{
			// Only port-writer settings with raw command settings qualify. The result is true when
			// any mapped code page supports right-to-left, and false for an empty mapping.
			if (!(settings is PortWriterDriverSettings portWriterDriverSettings) 
				|| portWriterDriverSettings.RawCommandSettings == null)
			{
				return false;
			}

			return portWriterDriverSettings.RawCommandSettings.CodePageCommandMapping.Any(item => 
			{
				return EncodingsManager.IsRightToLeftSupported(item.CodePage);
			});
		}
	}
}
