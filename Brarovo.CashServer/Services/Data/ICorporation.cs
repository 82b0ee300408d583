/*
 * A restaurant-chain server entity whose only own member is its local tax settings.
 */
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Сеть ресторанов
    /// </summary>
    public interface ICorporation : IServerEntity
    {
        ILocalTaxSettings LocalTaxSettings { get; }
    }
}
