/*
 * A product counter cell placed by row, column and index, with a settable name, amount and
 * product.
 */
using System;

using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenProductCounterModel
    {
        int Row { get; }
        int Column { get; }
        int Index { get; }

        string Name { get; set; }

        decimal Amount { get; set; }

        /// <summary>
        /// Settable, and IKitchenProductsByOrderModel.SetDishForProductCounter takes a counter
        /// model, so a product can be assigned after the counter is created.
        /// </summary>
        IProduct Dish { get; set; }
    }
}
