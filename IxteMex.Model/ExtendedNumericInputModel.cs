using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.Settings;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
    /// <summary>
    /// Numeric entry dialog over the input types the caller gives hints for: each listed type gets
    /// its state, the decimal one only with its settings; the first listed type is active at start.
    /// </summary>
    internal sealed class ExtendedNumericInputModel : DisposableModelBase<ExtendedNumericInputModel>, IExtendedNumericInputModel
    {
        public static readonly DependencyProperty InputTypeProperty = Register<InputTypes>(o => o.InputType);

        public ExtendedNumericInputModel(string title, string hint, Dictionary<InputTypes, string> inputTypeHints, bool enableCardSlider,
            DecimalInputDialogSettings decimalSettings, string okBtnText, string cancelBtnText)
        {
            if (inputTypeHints == null) throw new ArgumentNullException(nameof(inputTypeHints));
            Title = title;
            Hint = hint;
            EnableCardSlider = enableCardSlider;
            DecimalInputDialogSettings = decimalSettings;
            OkButtonText = okBtnText ?? CommonUILocalResources.OK;
            CancelButtonText = cancelBtnText ?? CommonUILocalResources.CANCEL;

            if (inputTypeHints.TryGetValue(InputTypes.Barcode, out var barcodeHint))
            {
                BarcodeHint = barcodeHint;
                BarcodeState = AddDisposable(ModelFactory.GetDigitStringValueInput());
            }
            if (inputTypeHints.TryGetValue(InputTypes.String, out var numericStringHint))
            {
                NumericStringHint = numericStringHint;
                NumericStringState = AddDisposable(ModelFactory.GetDigitStringValueInput());
            }
            if (inputTypeHints.TryGetValue(InputTypes.Phone, out var phoneHint))
            {
                PhoneHint = phoneHint;
                PhoneNumberNumpadState = AddDisposable(ModelFactory.GetDigitStringValueInput());
            }
            if (inputTypeHints.ContainsKey(InputTypes.Decimal) && decimalSettings != null)
            {
                DecimalStringState = AddDisposable(ModelFactory.GetNumberValueInput(NumberValueInputModelMode.Custom,
                    decimalSettings.MaxValue, decimalSettings.MinValue, decimalSettings.DefaultValue));
            }
            InputType = inputTypeHints.Keys.First();
        }

        public string Title { get; }
        public string Hint { get; }
        public string BarcodeHint { get; }
        public string NumericStringHint { get; }
        public bool EnableCardSlider { get; }
        public string PhoneHint { get; }
        public DecimalInputDialogSettings DecimalInputDialogSettings { get; }
        public string OkButtonText { get; }
        public string CancelButtonText { get; }
        public IDigitStringValueInputModel BarcodeState { get; }
        public IDigitStringValueInputModel NumericStringState { get; }
        public INumberValueInputModel DecimalStringState { get; }
        public string PhoneNumber => PhoneNumberNumpadState?.StringValue;
        public IDigitStringValueInputModel PhoneNumberNumpadState { get; }

        public InputTypes InputType
        {
            get { return (InputTypes)GetValue(InputTypeProperty); }
            set { SetValue(InputTypeProperty, value); }
        }

        /// <summary>
        /// The active type's state holds an input: digits for the string types, a valid number for
        /// the decimal one.
        /// </summary>
        public bool IsOkButtonEnabled
        {
            get
            {
                switch (InputType)
                {
                    case InputTypes.String: return NumericStringState?.IsNotEmptyInput == true;
                    case InputTypes.Barcode: return BarcodeState?.IsNotEmptyInput == true;
                    case InputTypes.Phone: return PhoneNumberNumpadState?.IsNotEmptyInput == true;
                    case InputTypes.Decimal: return DecimalStringState?.IsValid == true;
                    default: return false;
                }
            }
        }
    }
}
