/*
 * Disposable editing state for an open price. It has a settable default price and comment, a money
 * numpad input model, product and unit names, and flags for purchase mode and a read-only comment.
 */
using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemProductOpenPriceEditModel : IDisposable
    {
        decimal DefaultPrice { get; set; }
        bool IsForPurchase { get; }
        string Comment { get; set; }
        IMoneyValueInputModel PriceNumpadState { get; }
        string ProductName { get; }
        string MeasuringUnitName { get; }
        bool IsReadOnlyComment { get; }
    }
}
