using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Framework.Common.Printing;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.Printing;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Категория комбо.
    /// </summary>
    public interface IComboDefinitionCategory : IServerEntity
    {
        /// <summary>
        /// Имя.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Позиция. Используется для сортировки в ГУИ.
        /// </summary>
        int Position { get; }
    }
}
