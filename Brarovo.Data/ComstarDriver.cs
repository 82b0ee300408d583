/*
 * Receipt printer driver that writes byte commands to a port through PortWriterDriver. It supplies
 * its own font escape sequences and character metrics, but borrows the code page mapping, the
 * supported raw commands, feed line handling and logo handling from EpsonT88Driver's static
 * members. Text goes through the base ProcessText with this driver's font tables. Feed lines and
 * logos go through the Epson static helpers, which cache metrics in the layout context and leave
 * the buffer untouched when calculateOnly is true. It reports no barcode, QR code or image support
 * and emits nothing at document start.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ComstarDriver")]
    public class ComstarDriver : PortWriterDriver
    {
        /// <summary>
        /// Static and shared by every instance; GetDefaultPageSettings hands out this same object.
        /// </summary>
        [NotNull]
        [Transient]
        public static readonly IPrinterPageSettings DefaultPageSettings =
            new PrinterPageSettings(null, null, null, 1, 1, 0, 0);

        /// <summary>
        /// The keys must match those in fontsSizes, because ProcessText receives both tables and
        /// feed lines look up "f0" by name.
        /// </summary>
        [NotNull]
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        [Transient]
        private readonly Dictionary<string, byte[]> fontsEsc = new Dictionary<string, byte[]>
        {
            {"f0", new byte[] {0x1B, 0x57, 0x30, 0x1B, 0x68, 0x30} },
            {"f1", new byte[] {0x1B, 0x57, 0x31, 0x1B, 0x68, 0x30} },
            {"f2", new byte[] {0x1B, 0x57, 0x31, 0x1B, 0x68, 0x31} }
        };

        [NotNull]
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        [Transient]
        private readonly Dictionary<string, ElementMetrics> fontsSizes = new Dictionary<string, ElementMetrics>
        {
            {"f0", new ElementMetrics(7, 9)},
            {"f1", new ElementMetrics(14, 9)},
            {"f2", new ElementMetrics(14, 18)}
        };

        /// <summary>
        /// Returns the Epson static dictionary itself, so any change to it affects both drivers.
        /// </summary>
        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping => EpsonT88Driver.CodePagesToCommandMapping;

        [Transient]
        public override Dictionary<string, ElementMetrics> FontsSizes => fontsSizes;

        /// <inheritdoc />
        public override string Name => "Comstar";

        /// <inheritdoc />
        public override string Description => Properties.Resources.ComstarDriverDescription;

        /// <inheritdoc />
        public override void InitPrintParams(DeviceSettings settings, int? baseWidth)
        {
            // The widths are assigned after the base call so that they replace any values the base
            // set.
            base.InitPrintParams(settings, baseWidth);
            font0Width = 25;
            font1Width = 15;
            font2Width = 15;
        }

        /// <inheritdoc />
        public override MarkupEncodingType MarkupEncodingType => MarkupEncodingType.Jcp;

        /// <inheritdoc />
        public override bool CanPrintBarcode => false;

        /// <inheritdoc />
        public override bool CanPrintQrCode => false;

        /// <inheritdoc />
        public override bool CanPrintLogo => true;

        /// <inheritdoc />
        public override bool CanPrintImage => false;

        /// <inheritdoc />
        public override PrinterSupportedRawCommands GetSupportedRawCommands()
        {
            return EpsonT88Driver.EpsonT88SupportedRawCommands;
        }

        /// <inheritdoc />
        public override IPrinterPageSettings GetDefaultPageSettings()
        {
            return DefaultPageSettings;
        }

        /// <inheritdoc />
        public override void StartDocument(IPrintingLayoutContext context)
        {
        }

        /// <inheritdoc />
        protected override ElementMetrics ProcessText(IPrintingLayoutContext context, TextElement textElement,
            bool calculateOnly)
        {
            // Passes null for font attributes, unlike the Epson driver, so no bold, reverse or
            // underline sequences are supplied.
            return ProcessText(context, textElement, fontsEsc, fontsSizes, null, calculateOnly);
        }

        /// <inheritdoc />
        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount,
            bool calculateOnly)
        {
            // The height is f0's 9 times the line count, so 3 lines give 27, and the width is the
            // page content width. Zero lines return empty metrics and write nothing.
            return EpsonT88Driver.ProcessFeedLines(context, PageSettings, linesCount, fontsSizes["f0"], calculateOnly);
        }

        /// <inheritdoc />
        protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement,
            bool calculateOnly)
        {
            // The cached metrics are the page content width by a fixed height of 100.
            return EpsonT88Driver.ProcessLogo(context, logoElement, PageSettings, calculateOnly);
        }

        /// <inheritdoc />
        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            // Appended unconditionally to the context buffer, because this method has no
            // calculateOnly parameter.
            context.Buffer.AddRange(new byte[] { 0x1B, 0x64, 0x33 });
        }
    }
}
