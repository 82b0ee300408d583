/*
 * Disposable amount entry model: numeric input in the product's measuring unit with decimal
 * minimum and maximum bounds, title, name and hint texts, container choice with a default and a
 * settable current one, and barcode label printing flags. Result is a settable boolean.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAmountEditModel : IDisposable
    {
        bool IsValidForBarcode { get; }
        bool UseBalanceForSell { get; }

        IMeasuringUnit MeasuringUnit { get; }
        string Title { get; }
        string Name { get; }
        string Hint { get; }

        INumberValueInputModel InputValue { get; }

        decimal MinimumAmount { get; }
        decimal MaximumAmount { get; }

        bool Result { get; set; }

        bool CanPrintBarcodeLabel { get; }
        bool CanDisablePrintBarcodeLabel { get; }

        IReadOnlyCollection<IContainer> Containers { get; }
        IContainer DefaultContainer { get; }
        IContainer CurrentContainer { get; set; }

        bool PrintBarcodeLabelRequired { get; set; }
    }
}
