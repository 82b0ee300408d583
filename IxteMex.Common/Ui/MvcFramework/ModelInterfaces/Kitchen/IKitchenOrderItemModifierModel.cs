/*
 * Describes a modifier attached to a kitchen item or to one compound component. It extends the
 * item contract with a compound order rank, the owning item and component, its product, an amount
 * and its text, and two preview methods for amount changes.
 */
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenOrderItemModifierModel : IKitchenOrderItemModel, ICookingUnit, IDisposable, IActionLogDisplayable
    {
        CompoundOrderRank OrderRank { get; }

        IKitchenOrderItemCookingModel Owner { get; }

        /// <summary>
        /// Set when the modifier belongs to a particular component of a compound item rather than
        /// to the item as a whole.
        /// </summary>
        IKitchenOrderItemCompoundComponentModel OwnerComponent { get; }

        IProductModel Product { get; }
        
        /// <summary>
        /// Takes a new revision together with the amount, while UpdateModifierAmountPreview takes
        /// the amount alone.
        /// </summary>
        void UpdateAmountPreview(decimal newAmount, int newRevision);

        void UpdateModifierAmountPreview(decimal newAmount);

        /// <summary>
        /// The amount as display text, next to the decimal Amount.
        /// </summary>
        string AmountString { get; }

        decimal Amount { get; }

        bool СookingWasStartedByWaiter { get; }
    }
}
