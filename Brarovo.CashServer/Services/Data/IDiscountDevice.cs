/*
 * A discount device server entity exposing a single IsLuckyTicket flag.
 */
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    public interface IDiscountDevice : IServerEntity
    {
        bool IsLuckyTicket { get; }
    }
}
