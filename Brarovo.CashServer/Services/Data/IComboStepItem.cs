using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Позиция шага.
    /// </summary>
    public interface IComboStepItem
    {
        /// <summary>
        /// Позиция.
        /// </summary>
        int Position { get; }

        /// <summary>
        /// Позиция меню, указанная в комбо.
        /// </summary>
        IProduct Product { get; }

        /// <summary>
        /// Список запрещённых для данной позиции модификаторов
        /// </summary>
        IReadOnlyCollection<IProduct> ForbiddenModifiers { get; }
        
        /// <summary>
        /// Размеры позиции с наценками для разных размеров результирующего комбо
        /// Ключ — размер комбо
        /// Значение — набор доступных для него размеров этой позиции
        /// </summary>
        IReadOnlyDictionary<IProductSize, IReadOnlyCollection<IProductSize>> Sizes { get; }

        /// <summary>
        /// Размеры позиции без влияния размера шкалы. Для комбо без шкалы
        /// </summary>
        IReadOnlyCollection<IProductSize> SizesForUnscaledCombo { get; }
    }
}
