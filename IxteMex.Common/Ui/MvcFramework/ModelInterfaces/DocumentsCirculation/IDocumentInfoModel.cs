using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation
{
    /// <summary>
    /// Lightweight document entry for lists and search.
    /// </summary>
    public interface IDocumentInfoModel : IEntity, IWithId<Guid>
    {
        /// <summary>
        /// Строковое представление всех элементов в документе.
        /// </summary>
        String ItemsListStringView { get; }

        /// <summary>
        /// Наименования всех продуктов в документе. Предназначено для поиска по наименованию продукта.
        /// </summary>
        ICollection<String> ItemNamesSearchList { get; }

        /// <summary>
        /// Document type as display text.
        /// </summary>
        String DocumentTypeStringView { get; }

        IDocumentEntity Document { get; }
    }
}
