using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Настройки нумерации документов.
    /// </summary>
    public interface IDocumentNumberingSettings : IServerEntity
    {
        /// <summary>
        /// Шаблон нумерации документов - может быть числовым, шахматным или любым.
        /// </summary>
        String Template { get; }

        /// <summary>
        /// Тип документа.
        /// </summary>
        DocumentType DocumentType { get; }

        /// <summary>
        /// Корпорированное подразделение.
        /// </summary>
        Guid CorporatedId { get; }
    }
}
