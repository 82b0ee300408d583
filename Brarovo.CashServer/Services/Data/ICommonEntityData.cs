using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Общие данные для базовых сущностей
    /// </summary>
    public interface ICommonEntityData : IEntity
    {
        /// <summary>
        /// Local revision counter of the entity.
        /// </summary>
        int LocalRevision { get; }
        /// <summary>
        /// Deleted entities keep their data and carry this flag.
        /// </summary>
        bool IsDeleted { get; }
    }
}
