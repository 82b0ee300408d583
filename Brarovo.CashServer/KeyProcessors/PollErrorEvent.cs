/*
 * Shared, stateless event for a polling failure: ErrorEvent is true and KeyInserted is false.
 * KeyNumber throws NotSupportedException, so consumers should read the flags first.
 */
using System;
using Brarovo.CashServer.Services.KeyProcessor;

namespace Brarovo.CashServer.KeyProcessors
{
    /// <summary>
    /// Ошибка опроса.
    /// </summary>
    internal sealed class PollErrorEvent : IWaiterLockEvent
    {
        internal static readonly IWaiterLockEvent Instance = new PollErrorEvent();

        private PollErrorEvent() {}

        public bool ErrorEvent
        {
            get { return true; }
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
