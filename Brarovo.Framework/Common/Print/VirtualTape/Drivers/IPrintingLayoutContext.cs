using System.Collections.Generic;
using System.Text;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.ContextBoundCache;

namespace Brarovo.Framework.Common.Print.VirtualTape.Drivers
{
    /// <summary>The state of one document a driver lays out: the bytes for the printer so far and where the next element goes.</summary>
    public interface IPrintingLayoutContext
    {
        /// <summary>The bytes to send to the printer.</summary>
        List<byte> Buffer { get; }

        /// <summary>What the driver measured or drew for the current element, kept from measuring to printing.</summary>
        ElementCache Cache { get; }

        /// <summary>The encoding text is sent in.</summary>
        Encoding Encoding { get; }

        /// <summary>The vertical position of the next element on the page, in dots.</summary>
        int PosY { get; }

        /// <summary>True once something has been printed on the current page.</summary>
        bool HasPrintingOnPage { get; }

        /// <summary>The name of the code page the printer is switched to.</summary>
        string CodePageName { get; }

        void SetCodePageName(string codePageName);
    }
}
