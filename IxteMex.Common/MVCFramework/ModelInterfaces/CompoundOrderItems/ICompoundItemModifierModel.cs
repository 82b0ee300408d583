using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CompoundOrderItems {
    /// <summary>
    /// One selectable modifier inside a group, with its count and price for the next addition.
    /// </summary>
    public interface ICompoundItemModifierModel {
        IProductModel Product { get; }

        /// <summary>
        /// Сколько всего раз данное модификатор добавлели данной группе модификаторов
        /// </summary>
        int Amount { get; }

        /// <summary>
        /// Можно сделать +1 к данному модификатору
        /// </summary>
        bool CanAddOne { get; }

        /// <summary>
        /// Можно сделать -1 к данному модификатору
        /// </summary>
        bool CanRemoveOne { get; }

        /// <summary>
        /// Цена модификатора, если выбрать его еще раз (при Amount = 0 - первый раз)
        /// Если у модификатора есть свой атрибут ProductSizePrices, но его нет для реально выбранного размера, то данные берутся из родительского модификатора
        /// </summary>
        decimal? NextAdditionCost { get; }

        /// <summary>
        /// Модификатор может быть выбран только в единственном экземпляре (ProductMaxAmount = 1 или IsSingleSelectInGroup)
        /// </summary>
        bool IsSingular { get; }

        /// <summary>
        /// Hidden modifiers still belong to the group and may already have an ExistingEntry.
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// Данный модификатор уже выбран в орддерметределеных размере и цене
        /// </summary>
        IChoiceBindingEntry ExistingEntry { get; }

        /// <summary>
        /// Owning group; together with Binding it says where a new selection is recorded.
        /// </summary>
        ICompoundItemModifierGroupModel Group { get; }
        /// <summary>
        /// Either a child-choice binding or a simple-choice binding, never both.
        /// </summary>
        Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding> Binding { get; }
    }
}
