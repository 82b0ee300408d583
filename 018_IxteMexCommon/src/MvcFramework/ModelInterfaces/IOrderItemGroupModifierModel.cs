/*
 * A group of modifiers on a product, holding its child modifiers, rank and group choice binding.
 * Edits run through a proxy: GetProxy yields an IOrderItemGroupModifierProxy, HasDifferencesWith
 * compares one against this group, and ApplyProxy takes one back. InTransaction returns a
 * disposable scope, and helpers add modifiers, drop zero-amount ones and create children for
 * modifiers that have a default amount.
 */
using IxteMex.Common.CustomControls;
using IxteMex.Common.Core.Collections;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Framework.Common;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemGroupModifierModel
        : IOrderItemModifierModel
        , IOrderItemChildWithDishModelBase
        , ITreeItem<IOrderItemModel>
        , IHasAllergenGroups
    {
        IReadOnlyObservableCollection<IOrderItemChildModifierModel> Modifiers { get; }

        bool IsEmpty { get; }

        IProductGroup ModifierProductGroup { get; }

        int Rank { get; }

        IFixedGroupChoiceBinding ChoiceBinding { get; }

        /// <summary>
        /// Takes order prices along with the modifier, so a modifier can be added and priced in one
        /// call.
        /// </summary>
        void AddModifier(IOrderItemChildModifierModel modifier, IOrderPrices orderPrices);

        /// <summary>
        /// The proxy returned is IDisposable, so whoever obtains it must dispose it when done.
        /// </summary>
        IOrderItemGroupModifierProxy GetProxy(bool isNew);

        void ApplyProxy(IOrderItemGroupModifierProxy proxy);

        bool HasDifferencesWith(IOrderItemGroupModifierProxy proxy);

        /// <summary>
        /// Because the parameter is params, a call with no arguments receives an empty array rather
        /// than null.
        /// </summary>
        void RemoveRealModifiersWithZeroAmount(params IOrderItemChildModifierModel[] childModifiersToRemove);

        /// <summary>
        /// The callback takes the order, a dish entry, a product order item, a flag and a string
        /// collection, and returns a commodity-mark state paired with mark info. The bool result
        /// follows the Try convention.
        /// </summary>
        bool TryCreateChildrenForModifiersWithDefaultAmount(
            Func<IOrderModel, IDishOrderEntry, IProductOrderItem, bool, IReadOnlyCollection<string>,
                Pair<CommodityMarkState, ICommodityMarkInfo>> getCommodityMarkForDish);

        /// <summary>
        /// Returns an IDisposable scope, so a using block ends it even when an exception is thrown.
        /// </summary>
        IDisposable InTransaction();
    }
}
