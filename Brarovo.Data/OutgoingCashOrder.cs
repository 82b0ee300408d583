/*
 * Outgoing cash order is a StubDocument subclass with no state of its own. Its two public
 * constructors hand id, incoming date, document number and, optionally, status to the base class.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Расходный кассовый ордер (способ оплаты - РКО).
    /// </summary>
    [DataClass("OutgoingCashOrder")]
    public class OutgoingCashOrder : StubDocument
    {
        /// <inheritDoc/>
        public OutgoingCashOrder(System.Guid id, System.DateTime dateIncoming, string documentNumber, DocumentStatus status)
            : base(id, dateIncoming, documentNumber, status)
        {
        }

        /// <inheritDoc/>
        public OutgoingCashOrder(System.Guid id, System.DateTime dateIncoming, string documentNumber)
            : base(id, dateIncoming, documentNumber)
        {
        }

#pragma warning disable DF0025
        /// <summary>
        /// Marked obsolete with a message reserving it for RPC use, so C# callers should prefer the
        /// constructors above.
        /// </summary>
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public OutgoingCashOrder()
#pragma warning restore DF0025
        {
        }
    }
}
