/*
 * EpsonT88Driver-based driver that replaces the raw-command catalogue and the logo printing. The
 * static CitizenCTSxxxSupportedRawCommands object leaves its first four arguments null and
 * supplies two option lists. Each option pairs a hex byte string with a localised display name and
 * a default flag. In the first list the internal beeper is the default; in the second, external
 * port 0 is the default. GetSupportedRawCommands returns this shared object. ProcessLogo accepts
 * only logo ids 0 to 9, caches a fixed-size metric on first use, and when printing emits a fixed
 * command sequence that ends with the id.
 */
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Print.VirtualTape.ParsedElements;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Brarovo.Data
{
    /// <remarks>
    /// Перед манипуляциями с этим классом (в том числе с Description), следует проконсультироваться с
    /// Экспертом МодульКасса
    /// </remarks>
    [DataClass("CitizenCTSxxxDriver")]
    public class CitizenCTSxxxDriver : EpsonT88Driver
    {
        /// <summary>
        /// One instance is shared by every driver object and returned by GetSupportedRawCommands.
        /// </summary>
        [Transient]
        public static PrinterSupportedRawCommands CitizenCTSxxxSupportedRawCommands = new PrinterSupportedRawCommands(
            null,
            null,
            null,
            null,
            new List<PrinterRawCommandOption>
            {
                new PrinterRawCommandOption(
                    bytesString: "1B 1E",
                    displayName: Properties.Resources.InternalBeeper,
                    isDefault: true),
                new PrinterRawCommandOption(
                    bytesString: "1B 70 00 7F 7F",
                    displayName: Properties.Resources.PrinterExternalPort0,
                    isDefault: false),
                new PrinterRawCommandOption(
                    bytesString: "1B 70 01 7F 7F",
                    displayName: Properties.Resources.PrinterExternalPort1,
                    isDefault: false),
            },
            new List<PrinterRawCommandOption>
            {
                new PrinterRawCommandOption(
                    bytesString: "1B 70 00 7F 7F",
                    displayName: Properties.Resources.PrinterExternalPort0,
                    isDefault: true),
                new PrinterRawCommandOption(
                    bytesString: "1B 70 01 7F 7F",
                    displayName: Properties.Resources.PrinterExternalPort1,
                    isDefault: false),
            });

        public override string Name
        {
            get { return Properties.Resources.CitizenCTSxxxPrinterName; }
        }

        public override string Description
        {
            get { return Properties.Resources.CitizenCTSxxxPrinterDriverDescription; }
        }

        /// <summary>
        /// Returns the same static instance on every call.
        /// </summary>
        public override PrinterSupportedRawCommands GetSupportedRawCommands() => CitizenCTSxxxSupportedRawCommands;

        protected override ElementMetrics ProcessLogo(IPrintingLayoutContext context, LogoElement logoElement, bool calculateOnly)
        {
            // The id is parsed with the invariant culture and must fit in a byte and be at most 9.
            // For example, "3" passes, while "12" and "abc" are rejected; a rejected id gives
            // empty metrics, caches nothing and writes nothing.
            if (!byte.TryParse(logoElement.LogoId, NumberStyles.Number, CultureInfo.InvariantCulture, out var logoId) ||
                9 < logoId)
            {
                return ElementMetrics.Empty;
            }

            if (!context.Cache.IsSet)
            {
                // Width is PageSettings.ContentWidth and height is 100, unlike the CheckwayDriver
                // Print1000 logo, which subtracts the margins from the printable width itself.
                context.Cache.Set(new ElementMetrics(PageSettings.ContentWidth, 100));

            }
            var metrics = context.Cache.Metrics;
            if (!calculateOnly)
            {
                // The id byte is the numeric value of LogoId; for example, LogoId "3" puts byte 3
                // in that position.
                context.Buffer.AddRange(new[]
                {
                    (byte)29, (byte)'8', (byte)'L',
                    (byte)6, (byte)0, (byte)0, (byte)0,
                    (byte)'0', (byte)'E', (byte)'L', Convert.ToByte(logoElement.LogoId),
                    (byte)1, (byte)1
                });
            }

            return metrics;

        }
    }
}
