/*
 * Raw printer command strings for text, barcode, QR code, logo, bell and pulse, plus a list of
 * code-page command mappings, behind IPrinterRawCommandSettings. The list is created with the
 * object and never replaced. Both constructors only clear it or add to it. The class exposes it as
 * a mutable List, and through the interface as a read-only list of ICodePageCommandMapping.
 */
using System.Collections.Generic;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PrinterRawCommandSettings")]
    public class PrinterRawCommandSettings : IPrinterRawCommandSettings
    {
        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        private string barcode;
        public string Barcode
        {
            get { return barcode; }
            set { barcode = value; }
        }
        private string qrcode;
        public string Qrcode
        {
            get { return qrcode; }
            set { qrcode = value; }
        }
        private string logo;
        public string Logo
        {
            get { return logo; }
            set { logo = value; }
        }
        private string bell;
        public string Bell
        {
            get { return bell; }
            set { bell = value; }
        }
        private string pulse;
        public string Pulse
        {
            get { return pulse; }
            set { pulse = value; }
        }

        public List<CodePageCommandMapping> CodePageCommandMapping
        {
            get { return codePageCommandMapping; }
        }

        /// <summary>
        /// Returns the same list object through the covariant IReadOnlyList interface; code holding
        /// the class type can still change it.
        /// </summary>
        IReadOnlyList<ICodePageCommandMapping> IPrinterRawCommandSettings.CodePageCommandMapping
        {
            get { return CodePageCommandMapping; }
        }

        /// <summary>
        /// Declared after the properties, but field initializers run before any constructor body,
        /// so Clear and AddRange always act on a non-null list.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<CodePageCommandMapping> codePageCommandMapping = new List<CodePageCommandMapping>();

        /// <summary>
        /// Every string starts as null and the just-created list stays empty.
        /// </summary>
        public PrinterRawCommandSettings()
        {
            Text = null;
            Barcode = null;
            Qrcode = null;
            Logo = null;
            Bell = null;
            Pulse = null;
            CodePageCommandMapping.Clear();
        }

        /// <summary>
        /// Copies the caller's elements into its own list rather than keeping the argument, so
        /// later changes to that list do not show here; a null argument gives an empty list, while
        /// the element objects themselves are shared.
        /// </summary>
        public PrinterRawCommandSettings(string text, string barcode, string qrcode, string logo, string bell, string pulse, List<CodePageCommandMapping> codePageCommandMapping)
        {
            Text = text;
            Barcode = barcode;
            Qrcode = qrcode;
            Logo = logo;
            Bell = bell;
            Pulse = pulse;
            CodePageCommandMapping.Clear();
            if (codePageCommandMapping != null)
            {
                CodePageCommandMapping.AddRange(codePageCommandMapping);
            }
        }
    }
}
