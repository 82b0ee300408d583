/*
 * Declares a disposable model for entering a decimal amount in a measuring unit between decimal
 * minimum and maximum bounds, with a container choice, barcode label printing options and a
 * settable Result flag for the outcome.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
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

        bool CanPrintBarcodeLabel { get; }

        bool CanDisablePrintBarcodeLabel { get; }

        IReadOnlyCollection<IContainer> Containers { get; }

        IContainer DefaultContainer { get; }

        bool Result { get; set; }

        /// <summary>
        /// Settable choice kept apart from the read-only DefaultContainer, so the current pick and
        /// the default can differ.
        /// </summary>
        IContainer CurrentContainer { get; set; }

        bool PrintBarcodeLabelRequired { get; set; }
    }
}
