/*
 * Describes a kitchen order item for a single product: the product, an amount, a flag for cooking
 * started by a waiter and two amount preview updates, one with a new revision and one without.
 */
using System;

using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenOrderItemProductModel : IKitchenOrderItemCookingModel, IKitchenOrderItemModel, ICookingUnit, IDisposable, IActionLogDisplayable
    {
        IProductModel Product { get; }

        /// <summary>
        /// Takes a new revision together with the amount, which fits with
        /// IKitchenOrderItemModel.Revision.
        /// </summary>
        void UpdateAmountPreview(decimal newAmount, int newRevision);

        /// <summary>
        /// Takes only the amount and passes no revision.
        /// </summary>
        void UpdateItemAmountPreview(decimal newAmount);

        decimal Amount { get; }

        bool СookingWasStartedByWaiter { get; }
    }
}
