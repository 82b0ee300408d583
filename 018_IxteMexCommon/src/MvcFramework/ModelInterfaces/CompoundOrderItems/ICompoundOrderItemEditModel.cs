using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CompoundOrderItems
{
    /// <summary>
    /// Edit model for a compound order item made of a primary and a secondary component plus
    /// modifiers common to both.
    /// </summary>
    public interface ICompoundOrderItemEditModel
    {
        /// <summary>
        /// Builder that collects the edits to the order item.
        /// </summary>
        ICompoundOrderItemBuilder Builder { get; }

        /// <summary>
        /// Схема линеек размеров только для текущего продукта. Может быть равен null.
        /// </summary>
        IProductScale ProductScale { get; }

        /// <summary>
        /// Первичный компонент компаунда. Его состав и возможные модификаторы определяется главным блюдом.
        /// </summary>
        ICompoundItemComponentEditModel PrimaryComponent { get; }
        /// <summary>
        /// Sizes the user can pick; SelectedSize is one of these.
        /// </summary>
        ReadOnlyObservableCollection<IProductSizeModel> AvailableSizes { get; }

        /// <summary>
        /// Общие модификаторы для главного и дополнительного компонентов компаунда.
        /// </summary>
        ReadOnlyObservableCollection<ICompoundItemModifierGroupModel> CommonModifierGroups { get; }

        /// <summary>
        /// Линейка размеров всего текущего компаунда. Включет в себя как размеры главного, так и всех дополнительных блюд
        /// </summary>
        ReadOnlyCollection<IProductSize> AllProductScaleSizes { get; }
        /// <summary>
        /// True when the item is part of a combo.
        /// </summary>
        bool IsPartOfCombo { get; }
        /// <summary>
        /// True when CommonModifierGroups holds at least one group.
        /// </summary>
        bool CommonGroupsCountGreaterThenZero { get; }
        /// <summary>
        /// Price category of the client, used when prices are shown.
        /// </summary>
        IClientPriceCategory PriceCategory { get; }
        /// <summary>
        /// Reloads the model from the given order item.
        /// </summary>
        void Update(ICompoundOrderItem orderItem);
        /// <summary>
        /// Same as the single-argument overload, but also supplies the size scale to use.
        /// </summary>
        void Update(ICompoundOrderItem orderItem, IEnumerable<IProductSize> sizes);
        IProductSizeModel SelectedSize { get; }

        /// <summary>
        /// Дополнительный компонент компаунда.
        /// </summary>
        ICompoundItemComponentEditModel SecondaryComponent { get; }

        string AmountWithPriceString { get; }
        /// <summary>
        /// Time used for pricing; null when the order gives none.
        /// </summary>
        System.DateTime? OrderPricingTime { get; }

        /// <summary>
        /// Whether the compound item can be split.
        /// </summary>
        bool CanSplit { get; }

        /// <summary>
        /// Доступна ли модель только для чтения
        /// </summary>
        bool IsReadOnly { get; }
    }
}
