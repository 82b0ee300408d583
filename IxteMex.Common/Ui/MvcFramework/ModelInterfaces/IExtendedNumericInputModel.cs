/*
 * Declares a numeric entry dialog that holds separate input states for barcode, numeric string,
 * decimal and phone entry, with hints, button texts and a card slider flag. InputType is its only
 * writable member.
 */
using IxteMex.Common.Settings;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Common.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface IExtendedNumericInputModel : System.IDisposable {
        string Title { get; }
        string Hint { get; }
        string BarcodeHint { get; }
        string NumericStringHint { get; }
        bool EnableCardSlider { get; }
        string PhoneHint { get; }
        DecimalInputDialogSettings DecimalInputDialogSettings { get; }

        string OkButtonText { get; }
        string CancelButtonText { get; }
                
        IDigitStringValueInputModel BarcodeState { get; }
        IDigitStringValueInputModel NumericStringState { get; }
        INumberValueInputModel DecimalStringState { get; }

        string PhoneNumber { get; }
        IDigitStringValueInputModel PhoneNumberNumpadState { get; }

        InputTypes InputType { get; set; }
        /// <summary>
        /// Read-only, so the model rather than the view decides when OK is available.
        /// </summary>
        bool IsOkButtonEnabled { get; }
    }
}
