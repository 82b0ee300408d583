/*
 * Group of child modifiers attached to a dish: it holds the observable child list, its product
 * group, rank and fixed group binding, and is edited through proxies. GetProxy produces an
 * IOrderItemGroupModifierProxy, HasDifferencesWith compares that proxy with the group, and
 * ApplyProxy takes it back. Child modifiers can also be added directly with order prices, removed
 * by the zero-amount call, or created for default amounts.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemGroupModifierModel : IOrderItemModifierModel, IOrderItemChildWithDishModelBase, IOrderItemWithDishModelBase, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem, IHasAllergenGroups
    {
        IReadOnlyObservableCollection<IOrderItemChildModifierModel> Modifiers { get; }
        bool IsEmpty { get; }
        Brarovo.CashServer.Services.Data.IProductGroup ModifierProductGroup { get; }
        int Rank { get; }
        Brarovo.CashServer.Services.Data.IFixedGroupChoiceBinding ChoiceBinding { get; }
        void AddModifier(IOrderItemChildModifierModel modifier, Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices);
        IOrderItemGroupModifierProxy GetProxy(bool isNew);
        void ApplyProxy(IOrderItemGroupModifierProxy proxy);
        bool HasDifferencesWith(IOrderItemGroupModifierProxy proxy);
        /// <summary>
        /// The params array lets callers pass zero, one or several child modifiers, or an existing
        /// array.
        /// </summary>
        void RemoveRealModifiersWithZeroAmount(params IOrderItemChildModifierModel[] childModifiersToRemove);
        /// <summary>
        /// The callback receives the order, a dish order entry, a product order item, a flag and a
        /// read-only string collection, and returns a tuple of mark state, mark info and a string
        /// list; the bool result follows the Try naming pattern.
        /// </summary>
        bool TryCreateChildrenForModifiersWithDefaultAmount(Func<IOrderModel, Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry, Brarovo.CashServer.Services.Data.Orders.IProductOrderItem, bool, IReadOnlyCollection<string>, ValueTuple<Brarovo.CashServer.Services.Data.CommodityMarkState, Brarovo.CashServer.Services.Data.ICommodityMarkInfo, List<string>>> getCommodityMarkForDish);
        /// <summary>
        /// Returns an IDisposable, so a series of changes can be scoped with a using block and
        /// closed on disposal.
        /// </summary>
        IDisposable InTransaction();
    }
}
