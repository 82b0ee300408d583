using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Комбо.
    /// </summary>
    public interface IComboDefinition : IServerEntity
    {
        /// <summary>
        /// Название.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Позиция.
        /// </summary>
        int Position { get; }

        /// <summary>
        /// Артикул.
        /// </summary>
        string Sku { get; }

        /// <summary>
        /// Категория.
        /// </summary>
        IComboDefinitionCategory Category { get; }

        /// <summary>
        /// Шкала.
        /// </summary>
        IProductScale Scale { get; }

        /// <summary>
        /// Доступные размеры.
        /// </summary>
        IReadOnlyCollection<IProductSize> Sizes { get; }

        /// <summary>
        /// Метка для пикласта.
        /// </summary>
        IPickListLabel PickListLabel { get; }

        /// <summary>
        /// Скрывать подсказку, если отсутствует N шагов.
        /// </summary>
        int? ShowHintForMissingSteps { get; }

        /// <summary>
        /// Шаги.
        /// </summary>
        IReadOnlyCollection<IComboStep> Steps { get; }
    }
}
