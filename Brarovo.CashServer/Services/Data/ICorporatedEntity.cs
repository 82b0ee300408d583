using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Интерфейс, который описывает иерархические сущности
    /// </summary>
    public interface ICorporatedEntity : IServerEntity
    {
        /// <summary>
        /// Родительская сущность
        /// </summary>
        ICorporatedEntity Parent { get; }
    }
}
