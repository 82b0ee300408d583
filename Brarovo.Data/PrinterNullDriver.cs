/*
 * A printer driver that declares it can print nothing: every capability flag is false, the dot
 * geometry values are null, and its code-page mapping is the inherited UTF-16 one. Only its
 * identity, description, page settings and these capability queries answer. Reading font sizes or
 * calling any document-building step throws InvalidOperationException, so callers have to check
 * the flags before laying anything out through this driver.
 */
using System.Collections.Generic;
using Brarovo.Data.Properties;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PrinterNullDriver")]
    public class PrinterNullDriver : PrinterDriver
    {
        /// <summary>
        /// Name and AgentModel return the same fixed string, while Description comes from
        /// resources.
        /// </summary>
        public override string Name
        {
            get { return "PrinterNullDriver"; }
        }

        public override string AgentModel
        {
            get { return "PrinterNullDriver"; }
        }

        public override string Description
        {
            get { return Resources.NullDriverDescription; }
        }

        public override AgentDriverType DriverType
        {
            get { return AgentDriverType.Front; }
        }

        public override MarkupEncodingType MarkupEncodingType
        {
            get { return MarkupEncodingType.None; }
        }

        public override Dictionary<string, string> DefaultCodePageCommandMapping
        {
            get { return Utf16CodePageMapping; }
        }

        public override bool CanPrintBarcode
        {
            get { return false; }
        }

        public override bool CanPrintQrCode
        {
            get { return false; }
        }

        public override bool CanPrintLogo
        {
            get { return false; }
        }

        public override bool CanPrintImage
        {
            get { return false; }
        }

        /// <summary>
        /// Null width, height, top margin and DPI mean this driver gives no dot geometry, so code
        /// reading these values has to handle the missing case.
        /// </summary>
        public override int? EffectiveWidthInDots
        {
            get { return null; }
        }

        public override int? EffectiveHeightInDots
        {
            get { return null; }
        }

        public override int? EffectiveMarginTopInDots
        {
            get { return null; }
        }

        public override int? EffectiveDpi
        {
            get { return null; }
        }

        public override Dictionary<string, ElementMetrics> FontsSizes
        {
            // Font metrics are not offered as null like the geometry values; reading this property
            // throws instead.
            get { throw new System.InvalidOperationException(); }
        }

        public override IPrinterPageSettings GetDefaultPageSettings()
        {
            // Returns the same shared default page settings object that SMxxxDriver returns.
            return PrinterPageSettings.Default;
        }

        public override void StartDocument(IPrintingLayoutContext context)
        {
            // StartDocument, page cut, line feeds and EndDocument all throw, so no print job can
            // be built or produced with this driver.
            throw new System.InvalidOperationException();
        }

        public override void ProcessPagecut(IPrintingLayoutContext context)
        {
            throw new System.InvalidOperationException();
        }

        public override ElementMetrics ProcessFeedLines(IPrintingLayoutContext context, int linesCount,
            bool calculateOnly)
        {
            throw new System.InvalidOperationException();
        }

        public override IEnumerable<IList<byte>> EndDocument(IPrintingLayoutContext context)
        {
            throw new System.InvalidOperationException();
        }
    }
}
