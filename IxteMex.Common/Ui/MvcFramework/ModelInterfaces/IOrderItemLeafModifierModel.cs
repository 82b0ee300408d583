/*
 * Leaf modifier with a product, backed by a choice binding entry builder and an available-modifier
 * model, with amount text, discount and price list texts and code-scanning counters.
 */
using System;
using System.Reactive.Disposables;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemLeafModifierModel : IOrderItemModifierModel, IOrderItemChildWithDishModelBase, IOrderItemWithDishModelBase, IOrderItemModel, Brarovo.Framework.Data.IEntity, Brarovo.Framework.Data.IWithId<Guid>, ITreeItem<IOrderItemModel>, ICancelable, IDisposable, IPrintedOrderItem, IHasAllergenGroups, IHasProduct
    {
        Brarovo.CashServer.Services.EntityBuilders.Orders.IChoiceBindingEntryBuilder ChoiceBindingEntry { get; }
        /// <summary>
        /// Both IOrderItemSimpleModifierModel and IOrderItemChildModifierModel extend this
        /// interface and share these members.
        /// </summary>
        IAvailableLeafModifierModel AvailableModifier { get; }
        /// <summary>
        /// orderPrices defaults to null, so callers may pass only the entry builder.
        /// </summary>
        void Update(Brarovo.CashServer.Services.EntityBuilders.Orders.IChoiceBindingEntryBuilder cbe, Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices = null);
        string AmountString { get; }
        string SelectivelyAppliedDiscounts { get; }
        string PriceListDocumentName { get; }
        bool ShowCodesCounter { get; }
        int ScannedCodesCount { get; }
    }
}
