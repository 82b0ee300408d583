/*
 * Event data for a change in the main cash connection, carrying only the new connected flag, which
 * prints as IsConnected=True or IsConnected=False.
 */
using System;

namespace Brarovo.CashServer.Services.Core
{
    public sealed class MainCashConnectionStatusChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; }

        public MainCashConnectionStatusChangedEventArgs(bool isConnected)
        {
            IsConnected = isConnected;
        }

        public override string ToString() => $"IsConnected={IsConnected}";
    }
}
