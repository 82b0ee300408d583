/*
 * Shared base for compound and component modifiers: it carries a choice binding entry, child and
 * simple fixed bindings, an order rank, pricing, state and tooltip flags, and is refreshed through
 * Update.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemCompoundModifierModelBase : IOrderItemCompoundModifierViewModel, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IHasProduct
    {
        Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry ChoiceBindingEntry { get; }
        Brarovo.CashServer.Services.Data.IFixedChildChoiceBinding ChildBinding { get; }
        Brarovo.CashServer.Services.Data.IFixedSimpleChoiceBinding SimpleBinding { get; }
        int OrderRank { get; }
        /// <summary>
        /// Takes the choice binding entry and order prices together, and ChoiceBindingEntry has no
        /// setter, so this is the only member here that takes a new entry.
        /// </summary>
        void Update(Brarovo.CashServer.Services.Data.Orders.IChoiceBindingEntry cbe, Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices);
        string AmountString { get; }
        decimal Price { get; }
        string PriceListDocumentName { get; }
        Brarovo.CashServer.Services.Data.OrderProductState State { get; }
        string SelectivelyAppliedDiscounts { get; }
        /// <summary>
        /// The two tooltip border flags match the two interfaces that extend this base: compound
        /// modifiers and component modifiers.
        /// </summary>
        bool ShowCompoundModifierTooltipBorder { get; }
        bool ShowComponentModifierTooltipBorder { get; }
    }
}
