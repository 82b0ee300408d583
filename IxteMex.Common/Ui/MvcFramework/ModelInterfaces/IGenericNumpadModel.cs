/*
 * Holds nullable minimum and maximum limits, each with its own validation text template, beside a
 * number input state and the nullable selected amount.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {

    /// <summary>
    /// Model for GenericNumpadView, represents numpad state, min, max number limits available
    /// </summary>
    public interface IGenericNumpadModel : IDisposable {
        int? MinValue { get; }
        int? MaxValue { get; }

        string MinValueValidationContentTemplate { get; }
        string MaxValueValidationContentTemplate { get; }
        string ValidationTitle { get; }

        string OkButtonText { get; }
        string CancelButtonText { get; }

        INumberValueInputModel NumberValueInput { get; }

        int? AmountSelected { get; set; }

        /// <summary>
        /// Settable, unlike the limits, so the numpad area can be shown or hidden.
        /// </summary>
        bool ShowNumpad { get; set; }
    }
}
