/*
 * Resolves the printer settings for a device, preferring values stored in its port-writer settings
 * and otherwise falling back to the driver's defaults. The two AgentDevice overloads narrow down
 * to the driver/settings overload, which assembles page, raw-command and buffer settings
 * independently, so a device can store some parts and inherit the rest. When no raw-command
 * settings are stored, the code-page mapping is built from the driver's single default mapping or
 * from the culture's code page.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using Brarovo.Framework.Common.Text;

namespace Brarovo.Common.Extensions
{
    public static class AgentDeviceExtensions
    {
        public static PrinterSettings GetPrinterSettingsOrDefault(this AgentDevice agentDevice)
        {
            // Uses the installed OS UI culture and its OEM code page when the caller gives none.
            var systemUiCulture = CultureInfo.InstalledUICulture;
            return GetPrinterSettingsOrDefault(agentDevice, systemUiCulture, systemUiCulture.TextInfo.OEMCodePage);
        }

        public static PrinterSettings GetPrinterSettingsOrDefault(this AgentDevice agentDevice, CultureInfo culture, int oemCodePage)
        {
            // The as casts turn a driver or settings object of another type into null, which the
            // later steps handle through null-conditional access.
            return GetPrinterSettingsOrDefault(
                agentDevice.Driver as PrinterDriver,
                agentDevice.Settings as PortWriterDriverSettings,
                culture,
                oemCodePage);
        }

        public static PrinterSettings GetPrinterSettingsOrDefault(this PrinterDriver printerDriver, PortWriterDriverSettings portWriterDriverSettings, CultureInfo culture, int oemCodePage)
        {
            // Picks the Esc of the option marked default; SingleOrDefault throws if more than one
            // option is marked default.
            string GetOrDefault(IReadOnlyList<PrinterRawCommandOption> options) => options?.SingleOrDefault(item => item.IsDefault)?.Esc;

            var pageSettings = portWriterDriverSettings?.PageSettings
                ?? printerDriver?.GetDefaultPageSettings() as PrinterPageSettings;

            var supportedRawCommands = printerDriver?.GetSupportedRawCommands();

            // Stored raw-command settings are used whole, and only when none are stored is each
            // command taken from the driver's defaults.
            var rawCommandSettings = portWriterDriverSettings?.RawCommandSettings
                ?? new PrinterRawCommandSettings(
                    GetOrDefault(supportedRawCommands?.Text),
                    GetOrDefault(supportedRawCommands?.Barcode),
                    GetOrDefault(supportedRawCommands?.QrCode),
                    GetOrDefault(supportedRawCommands?.Logo),
                    GetOrDefault(supportedRawCommands?.Bell),
                    GetOrDefault(supportedRawCommands?.Pulse),
                    CreateCodePageMappingOrDefault(printerDriver, culture, oemCodePage));

            var printerBufferSettings = portWriterDriverSettings?.PrinterBufferSettings
                ?? printerDriver?.GetDefaultPrinterBufferSettings() as PrinterBufferSettings;

            return new PrinterSettings(pageSettings, rawCommandSettings, printerBufferSettings);
        }

        private static List<CodePageCommandMapping> CreateCodePageMappingOrDefault(PrinterDriver driver, CultureInfo culture, int oemCodePage)
        {
            // A driver mapping with exactly one entry supplies the code page; otherwise it comes
            // from the culture and the OEM code page.
            var codePage = driver?.DefaultCodePageCommandMapping is Dictionary<string, string> d && d.Count == 1
                ? driver.DefaultCodePageCommandMapping.Keys.First()
                : EncodingMetadataLookup.GetCodepageForCulture(culture, oemCodePage);

            // Without a driver, or when the driver returns null, the charset command is an empty
            // string.
            var charset = driver?.GetDefaultCharsetCommand(codePage) ?? string.Empty;
            return new List<CodePageCommandMapping>(1)
            {
                new CodePageCommandMapping(codePage, charset),
            };
        }
    }
}
