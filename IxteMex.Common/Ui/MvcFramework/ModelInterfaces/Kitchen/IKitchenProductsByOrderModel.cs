/*
 * Adds a grid of product counters to the column screen, with its row and column counts and a
 * method that assigns a product to one counter.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenProductsByOrderModel :
        IKitchenProductsByColumnsModel,
        IKitchenProductsBaseModel,
        IDisposable
    {
        IReadOnlyCollection<IKitchenProductCounterModel> KitchenProductCounters { get; }

        /// <summary>
        /// Takes the counter model itself, whose Dish is settable.
        /// </summary>
        void SetDishForProductCounter(IKitchenProductCounterModel itemModel);

        /// <summary>
        /// The grid size; each counter's Row and Column place it within these bounds.
        /// </summary>
        int KitchenProductCountersRows { get; }

        int KitchenProductCountersColumns { get; }
    }
}
