/*
 * Describes a Windows printer target to the virtual-tape printing framework: HTML markup, UTF-16
 * code page mapping, capability flags, and auto-width page settings with zero margins.
 * InitPrintParams defers to the base class and then sets its own three font widths. The raw
 * document methods and the FontsSizes property throw InvalidOperationException, so only the
 * descriptive members are usable.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data.Properties;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.Printing;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;

namespace Brarovo.Data
{
    [DataClass("WindowsPrinterDriver")]
    public class WindowsPrinterDriver : PortWriterDriver
    {
        /// <summary>
        /// Any read of this property throws InvalidOperationException, so callers cannot get font
        /// metrics from this driver.
        /// </summary>
        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes => throw new InvalidOperationException();

        public override string Name => "Windows Printer";
        public override string Description => Resources.WindowsPrinterDriverDescription;

        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            // The base call comes first so that the three widths assigned below take precedence
            // over any values it sets.
            base.InitPrintParams(settings, baseWidth);
            
            // These widths are fixed and ignore baseWidth and settings.
            font0Width = 42;
            font1Width = 40;
            font2Width = 20;
        }

        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Html;
        public override bool CanPrintBarcode => true;
        public override bool CanPrintQrCode => true;
        public override bool CanPrintLogo => false;
        public override bool CanPrintImage => true;

        /// <summary>
        /// The UTF-16 mapping serves as the default code page command mapping.
        /// </summary>
        public override Dictionary<string, string> DefaultCodePageCommandMapping => Utf16CodePageMapping;

        public override IPrinterPageSettings GetDefaultPageSettings()
        {
            // Width 0 is paired with AutoWidth set to true, and height and dpi are left null.
            return new PrinterPageSettings(printableWidth: 0, printableHeight: null, dpi: null, marginLeft: 0, marginRight: 0, marginTop: 0, marginBottom: 0)
            {
                AutoWidth = true
            }; 
        }

        #region Low level print methods

        /// <summary>
        /// Each low-level method in this region throws InvalidOperationException, so no document
        /// stream is produced through this driver.
        /// </summary>
        public override void StartDocument(IPrintingLayoutContext context)
        {
            throw new InvalidOperationException();
        }

        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            throw new InvalidOperationException();
        }

        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount, bool calculateOnly)
        {
            throw new InvalidOperationException();
        }

        public override IEnumerable<IList<byte>> EndDocument(IPrintingLayoutContext context)
        {
            throw new InvalidOperationException();
        }

        #endregion

    }
}
