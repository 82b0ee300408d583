/*
 * Shared, stateless event for a key being taken out: not an error and not an insertion. KeyNumber
 * throws NotSupportedException, so consumers must check KeyInserted before reading it.
 */
using System;
using Brarovo.CashServer.Services.KeyProcessor;

namespace Brarovo.CashServer.KeyProcessors
{
    /// <summary>
    /// Ключ был извлечён.
    /// </summary>
    internal sealed class KeyExtractedEvent : IWaiterLockEvent
    {
        internal static readonly IWaiterLockEvent Instance = new KeyExtractedEvent();

        private KeyExtractedEvent() {}

        public bool ErrorEvent
        {
            get { return false; }
        }

        public bool KeyInserted
        {
            get { return false; }
        }

        public string KeyNumber
        {
            get { throw new NotSupportedException(); }
        }
    }
}
