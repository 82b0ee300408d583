/*
 * Immutable holder of the server URI, stored as given without any validation or null check.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    public sealed class TransportSettings : ITransportSettings
    {
        public TransportSettings(String serverUri)
        {
            ServerUri = serverUri;
        }

        public String ServerUri { get; }
    }
}
