/*
 * Shared base for modifiers on compounds and components. It holds the choice binding entry, its
 * child and simple fixed bindings, the order rank, the price and the state. Update is the only
 * mutator, and it refreshes the binding entry together with order prices.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemCompoundModifierModelBase
        : IOrderItemCompoundModifierViewModel
        , ITreeItem<IOrderItemModel>
    {
        /// <summary>
        /// ChoiceBindingEntry, ChildBinding and SimpleBinding are three separate views of the
        /// modifier's choice, and each is exposed read-only.
        /// </summary>
        IChoiceBindingEntry ChoiceBindingEntry { get; }

        IFixedChildChoiceBinding ChildBinding { get; }

        IFixedSimpleChoiceBinding SimpleBinding { get; }

        /// <summary>
        /// Порядковый номер модификатора в бланке заказа (0-based).
        /// </summary>
        int OrderRank { get; }

        /// <summary>
        /// Takes the new choice binding entry and the order prices together, so a refresh supplies
        /// both in one call.
        /// </summary>
        void Update(IChoiceBindingEntry cbe, IOrderPrices orderPrices);

        string AmountString { get; }

        decimal Price { get; }

        string PriceListDocumentName { get; }

        OrderProductState State { get; }

        string SelectivelyAppliedDiscounts { get; }

        /// <summary>
        /// Two tooltip border flags, one for the compound context and one for the component
        /// context, each readable on its own.
        /// </summary>
        bool ShowCompoundModifierTooltipBorder { get; }

        bool ShowComponentModifierTooltipBorder { get; }
    }
}
