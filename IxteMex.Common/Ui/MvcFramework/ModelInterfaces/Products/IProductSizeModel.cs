/*
 * Product size with its extra cost for the size and a nullable stop-list amount.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products
{
    public interface IProductSizeModel
    {
        IProductSize BaseSize { get; }
        Decimal AdditionalCostForSize { get; }
        Decimal? StopListAmount { get; }
    }
}
