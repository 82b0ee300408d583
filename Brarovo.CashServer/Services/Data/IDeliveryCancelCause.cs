/*
 * A delivery cancel cause with a read-only name and a Reserved flag.
 */
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    public interface IDeliveryCancelCause : IServerEntity
    {
        string Name { get; }
        bool Reserved { get; }
    }
}
