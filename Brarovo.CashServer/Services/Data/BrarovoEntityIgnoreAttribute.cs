using System;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Keeps a data contract member out of entity serialization: for every transport, or only for
    /// the transports given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class BrarovoEntityIgnoreAttribute : Attribute
    {
        public BrarovoEntityIgnoreAttribute(params SerializableNamingTransport[] transports)
        {
            Transports = transports;
        }

        /// <summary>
        /// Transports the member is left out for; empty means all.
        /// </summary>
        public SerializableNamingTransport[] Transports { get; }
    }
}
