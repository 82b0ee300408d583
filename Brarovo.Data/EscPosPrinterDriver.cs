/*
 * Describes a printer driver whose input markup is ESC/POS commands themselves, as
 * MarkupEncodingType.EscposCommands states. It supplies capability flags, default page settings
 * 576 wide with zero margins and no fixed height or dpi, the code page command map shared with
 * EpsonT88Driver, and its own raw command option lists, whose bell and pulse entries are taken
 * from the EpsonT88 set. InitPrintParams lets the base class run and then fixes the per-font
 * widths. StartDocument, ProcessPagecut, ProcessFeedLines, EndDocument and the FontsSizes getter
 * all throw InvalidOperationException, so any path that calls them on this driver fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Image;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.ContextBoundCache;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер принтера, действующий согласно протоколу ESC/POS
    /// </summary>
    [DataClass("EscPosPrinterDriver")]
    public class EscPosPrinterDriver : PortWriterDriver
    {
        /// <inheritdoc />
        public override string Name => Resources.EscPosPrinterDriverDescription;

        /// <inheritdoc />
        public override string Description => Resources.EscPosPrinterDriverDescription;

        /// <summary>
        /// Шрифты (нумирация с 0!) и их размеры (ширина и высота в символах)
        /// </summary>
        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes => throw new InvalidOperationException();

        /// <summary>
        /// Default page settings.
        /// </summary>
        [Transient]
        public static readonly IPrinterPageSettings DefaultPageSettings = new PrinterPageSettings(printableWidth: 576, printableHeight: null, dpi: null, marginLeft: 0, marginRight: 0, marginTop: 0, marginBottom: 0);

        #region Default device-bound settings (easy to override)

        /// <inheritdoc />
        /// <remarks>
        /// Этот драйвер поддерживет следующие страницы кодировки (и соответствующие им команды Esc/POS).
        /// </remarks>
        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping => EpsonT88Driver.CodePagesToCommandMapping;
       
        #endregion

        /// <inheritdoc />
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            // The base call must come first; the three assignments after it replace whatever font
            // widths it derived from settings or baseWidth, so baseWidth leaves no lasting mark on
            // the widths here.
            base.InitPrintParams(settings, baseWidth);

            // Fonts f0 and f1 share a width of 42 characters per line, while f2 gets half that,
            // 21; none of these counts is derived from DefaultPageSettings, so changing the page
            // width does not change them.
            font0Width = 42;
            font1Width = 42;
            font2Width = 21;
        }

        #region Markup source language

        /// <inheritdoc />
        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.EscposCommands;

        #endregion

        /// <inheritdoc />
        public override bool CanPrintBarcode => true;

        /// <inheritdoc />
        public override bool CanPrintQrCode => true;

        /// <inheritdoc />
        public override bool CanPrintLogo => true;

        /// <inheritdoc />
        public override bool CanPrintImage => true;

        /// <inheritdoc />
        public override IPrinterPageSettings GetDefaultPageSettings() => DefaultPageSettings;
        
        /// <inheritdoc />
        [Transient]
        public override PrinterSupportedRawCommands GetSupportedRawCommands() => EscPosSupportedRawCommands;

        /// <inheritdoc />
        public override void StartDocument(IPrintingLayoutContext context)
        {
            // Document start, page cut, line feed and document end all throw here, since the raw
            // ESC/POS markup is expected to carry its own commands.
            throw new InvalidOperationException();
        }

        /// <inheritdoc />
        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            // No cut is ever emitted by this driver: the call throws before touching
            // context.Buffer, so nothing is appended for the cut.
            throw new InvalidOperationException();
        }

        /// <inheritdoc />
        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly)
        {
            // Throws for every linesCount, zero included, and returns no metrics, so a layout pass
            // with calculateOnly set fails just as a print pass does.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Ending a document throws as well, so no byte blocks are ever returned from here; since
        /// this is not an iterator method, the exception is raised at the call itself rather than
        /// when the result is enumerated.
        /// </summary>
        public override IEnumerable<IList<byte>> EndDocument(IPrintingLayoutContext context)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Raw command sets for ESC/POS driver.
        /// </summary>
        [Transient]
        public static readonly PrinterSupportedRawCommands EscPosSupportedRawCommands =
            new PrinterSupportedRawCommands(
                new List<PrinterRawCommandOption>
                {
                    new PrinterRawCommandOption("printerCodePage", Resources.UsePrinterCodepage, true),
                    new PrinterRawCommandOption("GS v 0", Resources.Graphic_Gs_v_0, false),
                    new PrinterRawCommandOption("GS ( L", Resources.Graphic_Gs_28_L, false)
                },
                new List<PrinterRawCommandOption>
                {
                    new PrinterRawCommandOption("GS k", "GS k", true),
                    new PrinterRawCommandOption("GS v 0", Resources.Graphic_Gs_v_0, false),
                    new PrinterRawCommandOption("GS ( L", Resources.Graphic_Gs_28_L, false)
                },
                new List<PrinterRawCommandOption>
                {
                    new PrinterRawCommandOption("GS (", "GS (", true),
                    new PrinterRawCommandOption("GS ( k", "GS ( k", false),
                    new PrinterRawCommandOption("GS ( k 0", "GS ( k 0", false),
                    new PrinterRawCommandOption("GS v 0", Resources.Graphic_Gs_v_0, false),
                    new PrinterRawCommandOption("GS ( L", Resources.Graphic_Gs_28_L, false),
                },
                new List<PrinterRawCommandOption>
                {
                    new PrinterRawCommandOption("GS (", "GS (", true),
                    new PrinterRawCommandOption("FS p", "FS p", false),
                    new PrinterRawCommandOption("GS L", "GS L", false),
                    new PrinterRawCommandOption("GS ( L", "GS ( L", false),
                },
                EpsonT88Driver.EpsonT88SupportedRawCommands.Bell,
                EpsonT88Driver.EpsonT88SupportedRawCommands.Pulse);       
    }
}
