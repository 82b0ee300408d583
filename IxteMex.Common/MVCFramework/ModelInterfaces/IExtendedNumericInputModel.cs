/*
 * Declares disposable state for a multi-mode numeric input dialog: hints per mode, separate input
 * models for barcode, numeric string, decimal and phone number, card slider and decimal dialog
 * settings, and button texts. InputType is the only settable member; everything else, including
 * IsOkButtonEnabled, is read-only.
 */
using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;
using IxteMex.Common.Settings;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IExtendedNumericInputModel : IDisposable
	{
		string Title { get; }

		string Hint { get; }

		string BarcodeHint { get; }

		string NumericStringHint { get; }

		bool EnableCardSlider { get; }

		string PhoneHint { get; }

		DecimalInputDialogSettings DecimalInputDialogSettings { get; }

		string OkButtonText { get; }

		string CancelButtonText { get; }

		InputTypes InputType { get; set; }

		IDigitStringValueInputModel BarcodeState { get; }

		IDigitStringValueInputModel NumericStringState { get; }

		INumberValueInputModel DecimalStringState { get; }

		string PhoneNumber { get; }

		IDigitStringValueInputModel PhoneNumberNumpadState { get; }

		bool IsOkButtonEnabled { get; }
	}
}
