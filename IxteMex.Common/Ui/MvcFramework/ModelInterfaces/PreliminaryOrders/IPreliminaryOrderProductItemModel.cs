/*
 * Product line of a preliminary order, with a Decimal amount and the chosen product size.
 */
using Brarovo.CashServer.Services.Data;
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders
{
    public interface IPreliminaryOrderProductItemModel : IPreliminaryOrderItemModel
    {
        Decimal Amount { get; }

        IProductSize ProductSize { get; }
    }
}
