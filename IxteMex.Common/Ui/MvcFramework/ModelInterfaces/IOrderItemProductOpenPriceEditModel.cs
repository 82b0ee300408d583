/*
 * Disposable state for entering an open price for a product: a money numpad input, product and
 * unit names, a settable default price and comment, and flags for purchase and a read-only
 * comment.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemProductOpenPriceEditModel : IDisposable
    {
        bool IsForPurchase { get; }
        IMoneyValueInputModel PriceNumpadState { get; }
        string ProductName { get; }
        string MeasuringUnitName { get; }
        bool IsReadOnlyComment { get; }
        decimal DefaultPrice { get; set; }
        string Comment { get; set; }
    }
}
