/*
 * Specializes EpsonT88Driver with its own code page command table, its own document start bytes
 * and its own QR module size table, and inherits everything else. StartDocument writes a fixed
 * byte prefix into the layout buffer. QR code layout is handed to a base overload together with
 * the module sizes and CorrectionMapLMQH.
 */
namespace Brarovo.Data
{
    using System;
    using Common.CodeAnnotations;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Framework.Common;
    using Framework.Common.Print.VirtualTape.Drivers;
    using Framework.Data;
    using Framework.Common.Print.VirtualTape.ParsedElements;
    using Framework.Common.Print.VirtualTape.Encoders;

    using Properties;

    [DataClass("AtolPrinterDriver")]
    public class AtolPrinterDriver : EpsonT88Driver
    {
        /// <summary>
        /// Keyed by code page number as a string. Each value is a hex-byte string, and
        /// DefaultCodePageCommandMapping returns this table in place of the base one. The field is
        /// static, so every instance returns the same dictionary object.
        /// </summary>
        [Transient]
        private static readonly Dictionary<string, string> AtolCodePagesToCommandMapping = new Dictionary<string, string>
        {
            { "437", "1B 74 00" },
            { "720", "1B 74 1B" },
            { "737", "1B 74 18" },
            { "755", "1B 74 09" },
            { "775", "1B 74 1F" },
            { "850", "1B 74 02" },
            { "852", "1B 74 12" },
            { "855", "1B 74 1C" },
            { "856", "1B 74 2E" },
            { "857", "1B 74 1D" },
            { "858", "1B 74 13" },
            { "860", "1B 74 03" },
            { "862", "1B 74 0F" },
            { "863", "1B 74 04" },
            { "864", "1B 74 16" },
            { "865", "1B 74 05" },
            { "866", "1B 74 07" },
            { "874", "1B 74 2F" },
            { "1250", "1B 74 1E" },
            { "1251", "1B 74 06" },
            { "1252", "1B 74 10" },
            { "1253", "1B 74 11" },
            { "1254", "1B 74 20" },
            { "1256", "1B 74 22" },
            { "1257", "1B 74 19" },
            { "1258", "1B 74 23" },
            { "28591", "1B 74 17" },
            { "28592", "1B 74 24" },
            { "28593", "1B 74 25" },
            { "28594", "1B 74 26" },
            { "28595", "1B 74 27" },
            { "28596", "1B 74 28" },
            { "28597", "1B 74 29" },
            { "28598", "1B 74 2A" },
            { "28599", "1B 74 2B" },
            { "28605", "1B 74 2C" },
        };

        /// <summary>
        /// Maps a QR size name to a module size, from 6 for "tiny" up to 12 for "extralarge", and
        /// is passed to the base QR routine on each call. Keys are lower case, and the dictionary
        /// uses the default case-sensitive string comparer, so "Normal" would not match.
        /// </summary>
        [Transient]
        private readonly Dictionary<string, byte> qrModuleSizes = new Dictionary<string, byte>
            {
                {"tiny", 6},
                {"small", 7},
                {"normal", 9},
                {"large", 11},
                {"extralarge", 12}
            };

        [Transient]
        public override string Name
        {
            get { return Resources.AtolPrinterName; }
        }

        [Transient]
        public override string Description
        {
            get { return Resources.AtolPrinterDriverDescription; }
        }

        [Transient]
        public override Dictionary<string, string> DefaultCodePageCommandMapping
        {
            get { return AtolCodePagesToCommandMapping; }
        }

        public override void StartDocument(IPrintingLayoutContext context)
        {
            // Replaces the base start without calling it, so only these five bytes open each
            // document. They are appended after whatever the buffer already holds.
            context.Buffer.AddRange(new byte[]
            {
                0x1B, 0x40, 
                0x1B, 0x21, 0x00        
            });
        }

        protected override ElementMetrics ProcessQrCode(
            IPrintingLayoutContext context,
            QrCodeElement qrCodeElement,
            bool calculateOnly)
        {
            // Delegates to the base overload with this driver's module size table and the
            // CorrectionMapLMQH mapping. calculateOnly is passed through unchanged.
            return ProcessQrCode(context, qrCodeElement, qrModuleSizes, CorrectionMapLMQH, calculateOnly);
        }
    }
}
