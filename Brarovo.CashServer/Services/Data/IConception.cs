/*
 * A server entity identified only by a read-only name and code.
 */
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Services.Data
{
    public interface IConception : IServerEntity
    {
        string Name { get; }
        string Code { get; }
    }
}
