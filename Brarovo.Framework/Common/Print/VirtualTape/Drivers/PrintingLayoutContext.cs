using System.Collections.Generic;
using System.Text;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.ContextBoundCache;
using Brarovo.Framework.Common.Text;

namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers
{
    /// <summary>
    /// One document being laid out for a printer: its bytes so far, the code page the printer is
    /// switched to and the encoding that goes with it. A new document starts at the top of an empty
    /// page, with no code page chosen, its text sent as ASCII (the part every printer code page shares).
    /// </summary>
    public sealed class PrintingLayoutContext : IPrintingLayoutContext
    {
        public List<byte> Buffer { get; } = new List<byte>();

        public ElementCache Cache { get; } = new ElementCache();

        public Encoding Encoding { get; private set; } = Encoding.ASCII;

        public int PosY { get; private set; }

        public bool HasPrintingOnPage { get; private set; }

        public string CodePageName { get; private set; }

        /// <summary>Records the code page the printer was switched to; text is encoded for it from now on (kept as is when the system lacks it).</summary>
        public void SetCodePageName(string codePageName)
        {
            CodePageName = codePageName;
            var encoding = EncodingsManager.GetEncoding(codePageName);
            if (encoding != null)
            {
                Encoding = Encoding.GetEncoding(encoding.CodePage);
            }
        }
    }
}
