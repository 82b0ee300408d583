/*
 * Holds up to four optional XML fragments for a cheque: before and after its header, and before
 * and after its footer. Each one defaults to null when not passed, so callers can give only the
 * fragments they need, by name or by position.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.Services.Data
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public sealed class ChequeExtensions
    {
        /// <summary>
        /// Set only by the constructor; any fragment not supplied remains null.
        /// </summary>
        readonly XElement beforeHeader, afterHeader, beforeFooter, afterFooter;

        [UsedImplicitly]
        public ChequeExtensions(XElement beforeHeader = null, XElement afterHeader = null,
            XElement beforeFooter = null, XElement afterFooter = null)
        {
            this.beforeHeader = beforeHeader;
            this.afterHeader = afterHeader;
            this.beforeFooter = beforeFooter;
            this.afterFooter = afterFooter;
        }

        [UsedImplicitly]
        public XElement BeforeHeader { get { return beforeHeader; } }

        [UsedImplicitly]
        public XElement AfterHeader { get { return afterHeader; } }

        [UsedImplicitly]
        public XElement BeforeFooter { get { return beforeFooter; } }

        [UsedImplicitly]
        public XElement AfterFooter { get { return afterFooter; } }
    }
}
