using System;

namespace Brarovo.CashServer.Services.Core
{
    /// <summary>
    /// Данные для события изменения статуса связи.
    /// </summary>
    public sealed class ConnectionStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Новый статус связи.
        /// </summary>
        public ConnectionStatus Status { get; private set; }

        public ConnectionStatusChangedEventArgs(ConnectionStatus status) {
            Status = status;
        }
        /// <summary>
        /// Formats as Status='&lt;value&gt;' for log output.
        /// </summary>
        public override string ToString() {
            return $"Status='{Status}'";
        }
    }
}
