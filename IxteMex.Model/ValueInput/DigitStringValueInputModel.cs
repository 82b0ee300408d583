/*
 * Keeps a digit string typed on a keypad, capped in length, and publishes a masked copy and an
 * emptiness flag derived from it. Key presses append to or trim StringValue, SetValue replaces it
 * after validation, and any MaxLength change clears it. A static tracker recomputes
 * MaskedStringValue and IsNotEmptyInput when their source properties change, and each StringValue
 * change raises PreviewValueChanged and then ValueChanged. Decimal separator and denomination
 * input are rejected with NotSupportedException.
 */
namespace IxteMex.Model.ValueInput
{
    using Common.Ui;
    using Common.Ui.DependencyTracking;
    using Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.ObjectPaths;
    using System;
    using System.Windows;
    using static Brarovo.Framework.Common.ObjectPaths.ObjectPath;

    /// <see cref="IDigitStringValueInputModel"/>
    internal sealed class DigitStringValueInputModel : BaseValueInputModel, IDigitStringValueInputModel
    {
        /// <summary>
        /// Shared dependency rules for all instances; each instance joins them in its constructor
        /// through StartTracking.
        /// </summary>
        private static readonly DependenciesTracker<DigitStringValueInputModel> Tracker;

        public static readonly DependencyProperty MaxLengthProperty;
        public static readonly DependencyProperty MaskCharProperty;
        private static readonly DependencyPropertyKey MaskedStringValuePropertyKey;
        public static readonly DependencyProperty MaskedStringValueProperty;
        private static readonly DependencyPropertyKey IsNotEmptyInputPropertyKey;
        public static readonly DependencyProperty IsNotEmptyInputProperty;

        public static readonly DependencyProperty ShowFullKeyboardProperty;

        static DigitStringValueInputModel()
        {
            Tracker = new DependenciesTracker<DigitStringValueInputModel>();

            // The default of int.MaxValue leaves input effectively unbounded until set; a change
            // clears the current value, and the coerce callback turns negative limits into 0.
            MaxLengthProperty = DependencyPropertyHelper<DigitStringValueInputModel>
                .Register(o => o.MaxLength, int.MaxValue, MaxLengthChanged_UpdateCache, CoerceMaxLengthPropertyCallback);

            MaskCharProperty = DependencyPropertyHelper<DigitStringValueInputModel>
                .Register(o => o.MaskChar, '•');

            // Read-only from outside: only the tracker writes it, through the private key.
            MaskedStringValuePropertyKey = DependencyPropertyHelper<DigitStringValueInputModel>
                .RegisterReadOnly(o => o.MaskedStringValue, string.Empty);
            MaskedStringValueProperty = MaskedStringValuePropertyKey.DependencyProperty;

            IsNotEmptyInputPropertyKey = DependencyPropertyHelper<DigitStringValueInputModel>
                .RegisterReadOnly(o => o.IsNotEmptyInput);
            IsNotEmptyInputProperty = IsNotEmptyInputPropertyKey.DependencyProperty;

            ShowFullKeyboardProperty = DependencyPropertyHelper<DigitStringValueInputModel>
                .Register(o => o.ShowFullKeyboard);

            // The mask keeps the input's length but hides its digits, e.g. StringValue "1234" with
            // the default mask char gives "••••". IsMaskNeeded is a plain property, so it is read
            // only when StringValue or MaskChar changes.
            Tracker
                .AddDependency(MaskedStringValuePropertyKey,
                    m => m.IsMaskNeeded ? new string(m.MaskChar, m.StringValue.Length) : m.StringValue,
                    StringValueProperty, MaskCharProperty)
                .AddDependency(IsNotEmptyInputPropertyKey,
                    m => !m.StringValue.IsNullOrEmpty(),
                    StringValueProperty);
        }

        public bool IsMaskNeeded { get; set; } = true;

        public DigitStringValueInputModel()
        {
            // Subscribes this instance to the shared tracker rules so its derived properties
            // follow StringValue and MaskChar.
            StartTracking(Tracker);
        }

        /// <see cref="IDigitStringValueInputModel.MaxLength"/>
        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        public char MaskChar
        {
            get => (char) GetValue(MaskCharProperty);
            set => SetValue(MaskCharProperty, value);
        }

        public string MaskedStringValue
        {
            get => (string) GetValue(MaskedStringValueProperty);
        }

        public bool IsNotEmptyInput { get => (bool)GetValue(IsNotEmptyInputProperty); }

        public bool ShowFullKeyboard
        {
            get => (bool)GetValue(ShowFullKeyboardProperty);
            set => SetValue(ShowFullKeyboardProperty, value);
        }

        public override event EventHandler ValueChanged;
        public override event EventHandler PreviewValueChanged;

        /// <summary>
        /// Taken from the current culture even though this model accepts no separator key.
        /// </summary>
        public override string SeparatorSymbol => CurrentCulture.NumberFormat.NumberDecimalSeparator;

        /// <see cref="IBaseDecimalValueInputModel.DecimalSeparatorSupported"/>
        public override bool DecimalSeparatorSupported
        {
            get => false;
            // Fixed to false, so the base class may not switch separator support on.
            protected set => throw new NotSupportedException();
        }

        public override bool DenominationsSupported
        {
            get => false;
        }

        public override bool BackspaceSupported
        {
            get => true;
        }

        public override bool BackspaceEnabled
        {
            // Backspace is offered only when there is something to remove, which matches the
            // exception thrown in ProcessBackspacePressing.
            get => this.StringValue.Length > 0;
        }

        /// <inheritDoc />
        public override bool IsDecimalSeparatorPressed
        {
            get => throw new NotSupportedException();
            protected set => throw new NotSupportedException();
        }

        public override void ProcessDecimalSeparatorPressing()
        {
            throw new NotSupportedException();
        }

        public override void ProcessDenominationPressing(int nominal)
        {
            throw new NotSupportedException();
        }

        public override void ProcessDigitPressing(int digit)
        {
            // Only a single decimal digit is accepted; e.g. 10 throws instead of appending "10".
            if (digit < 0 || digit > 9)
                throw new ArgumentOutOfRangeException(nameof(digit), digit, "digit must be value in interval [0, 9]");

            // At the cap the press is silently ignored; with MaxLength 0 every digit is ignored.
            if (this.StringValue.Length == this.MaxLength)
                return;

            this.StringValue += digit.ToString();
        }

        public override void ProcessLetterPressing(string letter)
        {
            if (this.StringValue.Length == this.MaxLength)
                return;

            // The letter string is appended as given, without the digit check that SetValue
            // applies.
            this.StringValue += letter;
        }

        public override void ProcessBackspacePressing()
        {
            // Callers are expected to check BackspaceEnabled first, because an empty value throws
            // instead of being ignored.
            if (this.StringValue.Length == 0)
                throw new InvalidOperationException("StringValue is empty");

            this.StringValue = this.StringValue.Substring(0, this.StringValue.Length - 1);
        }

        public override void Reset()
        {
            this.StringValue = string.Empty;
        }

        public void SetValue(string value)
        {
            // Null and empty both clear the input instead of failing validation.
            if (value.IsNullOrEmpty())
            {
                this.StringValue = string.Empty;
                return;
            }

            // Unlike key presses, which are dropped at the cap, an over-long value throws, and
            // since all checks run before the assignment StringValue stays unchanged.
            if (value.Length > this.MaxLength)
                throw new ArgumentException("Value is too long.");

            // char.IsDigit accepts any Unicode decimal digit, not only '0' to '9'.
            for (var i = 0; i < value.Length; i++)
                if (!char.IsDigit(value[i]))
                    throw new ArgumentException("Value is not digit string.");

            this.StringValue = value;
        }

        /// <summary>
        /// E.g. -5 becomes 0; zero and positive values pass through unchanged.
        /// </summary>
        private static object CoerceMaxLengthPropertyCallback(DependencyObject o, object value) => Math.Max((int)value, 0);

        /// <summary>
        /// Any change, larger or smaller, discards the current input.
        /// </summary>
        void MaxLengthPropertyChanged() => StringValue = string.Empty;

        /// <inheritDoc />
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Only StringValue changes raise the value events; changes to MaskChar, MaxLength or
            // the derived properties fall through.
            if (e.Property == StringValueProperty)
                MaskedStringPropertyChanged();
        }

        /// <summary>
        /// Value events are raised whenever StringValue changes, so they also fire when masking
        /// hides the change, such as replacing a digit by another of equal length.
        /// </summary>
        void MaskedStringPropertyChanged()
        {
            // PreviewValueChanged subscribers run before ValueChanged subscribers, and both see
            // the already updated value.
            PreviewValueChanged?.Invoke(this, EventArgs.Empty);
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Bridges the static property-changed callback registered for MaxLength to the instance
        /// method.
        /// </summary>
        static void MaxLengthChanged_UpdateCache(DigitStringValueInputModel self, DpChangedEventArgs<int> e) => self.MaxLengthPropertyChanged();

        static void MaskedStringValueChanged_UpdateCache(DigitStringValueInputModel self, DpChangedEventArgs<string> e) => self.MaskedStringPropertyChanged();
    }
}
