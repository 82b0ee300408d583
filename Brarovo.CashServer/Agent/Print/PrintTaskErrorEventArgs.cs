/*
 * Event data that pairs a device identifier with a message, both set once in the constructor.
 */
using System;

namespace Brarovo.CashServer.Agent.Print
{
    public sealed class PrintTaskErrorEventArgs : EventArgs
    {
        public Guid DeviceId { get; private set; }

        public string Message { get; private set; }

        public PrintTaskErrorEventArgs(Guid deviceId, string message)
        {
            // The values are not validated and are kept exactly as passed.
            DeviceId = deviceId;
            Message = message;
        }
    }
}
