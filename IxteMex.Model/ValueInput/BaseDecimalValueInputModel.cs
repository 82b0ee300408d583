/*
 * Holds a non-negative decimal typed digit by digit on a numpad, with subclasses supplying the
 * integer and fractional digit buffers, the rounding and the text form. A digit press goes to the
 * integer or the fractional buffer depending on IsDecimalSeparatorPressed. A press is accepted
 * only if the resulting value stays within MaxValue, and each accepted press recomputes
 * DecimalValue from both buffers. Any change to DecimalValue refreshes StringValue and raises
 * PreviewValueChanged, then ValueChanged. MinValue, MaxValue, DefaultValue and
 * IntegerPartMaxDigits re-coerce one another, and changing MinValue or MaxValue resets the input.
 * IsValid and IsReset are computed by a dependency tracker that each instance starts in its
 * constructor.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.Framework;
using Brarovo.Framework.Common;

namespace IxteMex.Model.ValueInput
{
    /// <summary>
    /// Базовый класс для моделей ввода вещественных значений
    /// </summary>
    internal abstract class BaseDecimalValueInputModel : BaseValueInputModel, IBaseDecimalValueInputModel
    {
        /// <summary>
        /// Upper bound for IntegerPartMaxDigits; its coerce callback clamps the property to the
        /// range 1 to 20, matching the 20 integer digits of DefaultMaxValue.
        /// </summary>
        protected const int MaxIntegerPartMaxDigits = 20;

        /// <summary>
        /// Ceiling that MaxValue is coerced down to: 20 nines before the separator and five after
        /// it.
        /// </summary>
        public static readonly decimal DefaultMaxValue = 99999999999999999999.99999M;
        #region Dependency properties
#pragma warning disable 1591
        /// <summary>
        /// Shared by all instances; the static constructor registers the computed properties, and
        /// each instance subscribes through StartTracking.
        /// </summary>
        private static readonly DependenciesTracker<BaseDecimalValueInputModel> Tracker = new DependenciesTracker<BaseDecimalValueInputModel>();

        /// <summary>
        /// A change runs MaxValuePropertyChanged through the static forwarder. Coercion keeps the
        /// value between MinValue and DefaultMaxValue.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyPropertyHelper<BaseDecimalValueInputModel>.Register(
            o => o.MaxValue,
            DefaultMaxValue,
            MaxValueChanged_UpdateCache,
            MaxValuePropertyCoerceValue);
        public static readonly DependencyProperty MinValueProperty = DependencyPropertyHelper<BaseDecimalValueInputModel>.Register(
            o => o.MinValue,
            0M,
            MinValueChanged_UpdateCache,
            MinValuePropertyCoerceValue);
        public static readonly DependencyProperty IntegerPartMaxDigitsProperty = DependencyPropertyHelper<BaseDecimalValueInputModel>.Register(
            o => o.IntegerPartMaxDigits,
            MaxIntegerPartMaxDigits,
            IntegerPartMaxDigitsChanged_UpdateCache,
            IntegerPartMaxDigitsPropertyCoerceValue);
        /// <summary>
        /// This is the value DecimalValue shows while IsReset is true, that is, after Reset and
        /// before the first accepted press.
        /// </summary>
        public static readonly DependencyProperty DefaultValueProperty = DependencyPropertyHelper<BaseDecimalValueInputModel>.Register(
            o => o.DefaultValue,
            0M,
            DefaultValueChanged_UpdateCache,
            DefaultValuePropertyCoerceValue);
        public static readonly DependencyProperty AutoResetProperty = DependencyPropertyHelper<BaseDecimalValueInputModel>.Register(o => o.AutoReset, false);

        /// <summary>
        /// Read-only outside the class hierarchy. Its change callback refreshes StringValue and
        /// raises both value events.
        /// </summary>
        private static readonly DependencyPropertyKey DecimalValuePropertyKey = DependencyPropertyHelper<BaseDecimalValueInputModel>.RegisterReadOnly(o => o.DecimalValue, 0M, DecimalValueChanged_UpdateCache);
        public static readonly DependencyProperty DecimalValueProperty = DecimalValuePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidPropertyKey = DependencyPropertyHelper<BaseDecimalValueInputModel>.RegisterReadOnly(o => o.IsValid, true);
        public static readonly DependencyProperty IsValidProperty = IsValidPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsResetPropertyKey = DependencyPropertyHelper<BaseDecimalValueInputModel>.RegisterReadOnly(o => o.IsReset, true);
        public static readonly DependencyProperty IsResetProperty = IsResetPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey ValueSourcePropertyKey = DependencyPropertyHelper<BaseDecimalValueInputModel>.RegisterReadOnly(o => o.ValueSource, DecimalValueInputModelSource.None);
        public static readonly DependencyProperty ValueSourceProperty = ValueSourcePropertyKey.DependencyProperty;

        /// <summary>
        /// Registered without a default value; subclasses set it. ProcessDecimalSeparatorPressing
        /// throws while it is false.
        /// </summary>
        private static readonly DependencyPropertyKey DecimalSeparatorSupportedPropertyKey = DependencyPropertyHelper<BaseDecimalValueInputModel>.RegisterReadOnly(o => o.DecimalSeparatorSupported);
        public static readonly DependencyProperty DecimalSeparatorSupportedProperty = DecimalSeparatorSupportedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsDecimalSeparatorPressedPropertyKey = DependencyPropertyHelper<BaseDecimalValueInputModel>.RegisterReadOnly(o => o.IsDecimalSeparatorPressed, false);
        public static readonly DependencyProperty IsDecimalSeparatorPressedProperty = IsDecimalSeparatorPressedPropertyKey.DependencyProperty;
#pragma warning restore 1591
        #endregion

        static BaseDecimalValueInputModel()
        {
            // IsValid is recomputed whenever DecimalValue or MinValue changes. IsReset is true
            // exactly while ValueSource is None, so setting ValueSource is what moves the model in
            // and out of the reset state.
            Tracker
                .AddDependency(IsValidPropertyKey, m => m.DecimalValue >= m.MinValue, DecimalValueProperty, MinValueProperty)
                .AddDependency(IsResetPropertyKey, m => m.ValueSource == DecimalValueInputModelSource.None, ValueSourceProperty);
        }

        #region Protected buffer definitions
        /// <summary>
        /// Digit storage for one part of the number. Callers preview a press with
        /// ToDecimalWithDigit and commit it with SetNextDigit only when the previewed total stays
        /// within MaxValue.
        /// </summary>
        protected interface IInputBuffer
        {
            void Reset();
            decimal ToDecimal();
            decimal ToDecimalWithDigit(int digit);
            decimal ToDecimalWithDigitWithShift(int digit);
            void SetNextDigit(int digit);
            void SetNextDigitWithShift(int digit);
            int PullFirstElement();
            System.Collections.Generic.List<int> GetBuffer();
        }
        #endregion

        protected BaseDecimalValueInputModel()
        {
            // Must run once per instance, or IsValid and IsReset would keep their registered
            // defaults.
            StartTracking(Tracker);
        }

        #region Dependency properties wrappers
        public decimal MaxValue
        {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public decimal MinValue
        {
            get { return (decimal)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public int IntegerPartMaxDigits
        {
            get { return (int)GetValue(IntegerPartMaxDigitsProperty); }
            set { SetValue(IntegerPartMaxDigitsProperty, value); }
        }

        public decimal DefaultValue
        {
            get { return (decimal)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        public bool AutoReset
        {
            get { return (bool)GetValue(AutoResetProperty); }
            set { SetValue(AutoResetProperty, value); }
        }

        public decimal DecimalValue
        {
            get { return (decimal)GetValue(DecimalValueProperty); }
            protected set { SetValue(DecimalValuePropertyKey, value); }
        }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
        }

        public bool IsReset
        {
            get { return (bool)GetValue(IsResetProperty); }
        }

        public DecimalValueInputModelSource ValueSource
        {
            get { return (DecimalValueInputModelSource)GetValue(ValueSourceProperty); }
            protected set { SetValue(ValueSourcePropertyKey, value); }
        }

        /// <summary>
        /// Backed by a read-only dependency property, so only subclasses can switch separator input
        /// on or off.
        /// </summary>
        public override bool DecimalSeparatorSupported
        {
            get { return (bool)GetValue(DecimalSeparatorSupportedProperty); }
            protected set { SetValue(DecimalSeparatorSupportedPropertyKey, value); }
        }

        public override bool IsDecimalSeparatorPressed
        {
            get { return (bool)GetValue(IsDecimalSeparatorPressedProperty); }
            protected set { SetValue(IsDecimalSeparatorPressedPropertyKey, value); }
        }
        #endregion

        /// <inheritdoc />
        public override event EventHandler ValueChanged;

        /// <inheritdoc />
        public override event EventHandler PreviewValueChanged;

        #region Backspace properties
        /// <summary>
        /// Backspace is disabled for all decimal inputs. BackspaceEnabled throws, so callers must
        /// check BackspaceSupported first.
        /// </summary>
        public sealed override bool BackspaceSupported
        {
            get { return false; }
        }

        public sealed override bool BackspaceEnabled
        {
            get { throw new NotSupportedException(); }
        }
        #endregion

        public sealed override string SeparatorSymbol
        {
            // Read from the current thread culture on each call, e.g. "," under a culture that
            // uses a comma.
            get { return CurrentCulture.NumberFormat.NumberDecimalSeparator; }
        }

        /// <summary>
        /// Accepts only values in the range 0 to MaxValue, otherwise throws. Clears both buffers
        /// and marks the source as Other, so the next integer digit press is not dropped as a
        /// leading zero.
        /// </summary>
        public void SetValue(decimal value)
        {
            if (value < decimal.Zero)
            {
                throw new ArgumentOutOfRangeException("value", value, "value must be greater or equal to zero");
            }

            if (value > MaxValue)
            {
                throw new ArgumentOutOfRangeException("value", value, String.Format("value cannot be greater than MaxValue ({0})", MaxValue));
            }

            // The set value lives only in DecimalValue, because both buffers are cleared. The next
            // accepted digit press rebuilds the value from the empty buffers, so typing replaces
            // the set value instead of extending it.
            IntegerBuffer.Reset();
            FractionalBuffer.Reset();
            IsDecimalSeparatorPressed = false;

            ValueSource = DecimalValueInputModelSource.Other;
            DecimalValue = Round(value);
            // Must follow the DecimalValue assignment. That assignment's change handler builds
            // StringValue from the empty input state, and this line replaces it with text built
            // from the set value.
            StringValue = GetStringRepr(fromDecimalValue: true);
        }

        /// <inheritdoc />
        public override void ProcessDecimalSeparatorPressing()
        {
            if (!DecimalSeparatorSupported) throw new InvalidOperationException();

            // On the first separator press after a reset, the source switches to Numpad, so
            // GetDecimalValue reads the buffers instead of returning DefaultValue.
            if (IsReset)
            {
                ValueSource = DecimalValueInputModelSource.Numpad;
                DecimalValue = GetDecimalValue();
            }

            // Toggles the mode, so a second press returns to integer input. The fractional buffer
            // keeps its digits.
            IsDecimalSeparatorPressed = !IsDecimalSeparatorPressed;
            StringValue = GetStringRepr(fromDecimalValue: false);
        }

        /// <inheritdoc />
        public override void ProcessDigitPressing(int digit)
        {
            if (IsDecimalSeparatorPressed)
            {
                ProcessDigitPressForFractionalPart(digit);
            }
            else
            {
                ProcessDigitPressForIntegerPart(digit);
            }

            // Assigned even when the press was rejected or left DecimalValue unchanged, because
            // the DecimalValue change handler does not run in that case.
            StringValue = GetStringRepr(fromDecimalValue: false);
        }

        /// <inheritdoc />
        public override void ProcessLetterPressing(string letter)
        {
            // Shows the letter as the text only; DecimalValue and the buffers are untouched.
            StringValue = letter;
        }

        /// <inheritdoc />
        public override void ProcessBackspacePressing()
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public override void Reset()
        {
            // After this, ValueSource is None, so IsReset becomes true and GetDecimalValue returns
            // DefaultValue.
            IntegerBuffer.Reset();
            FractionalBuffer.Reset();
            IsDecimalSeparatorPressed = false;

            ValueSource = DecimalValueInputModelSource.None;
            DecimalValue = GetDecimalValue();
        }

        protected void ProcessDigitPressForIntegerPart(int digit)
        {
            // Leading-zero rule: a 0 is dropped while the shown integer part is zero, unless the
            // value came from SetValue. The check reads DecimalValue, so while reset with
            // DefaultValue 5, a first 0 is still accepted.
            if (digit == 0 && decimal.Truncate(DecimalValue) == decimal.Zero && ValueSource != DecimalValueInputModelSource.Other)
            {
                return; /* незначимый ноль */
            }

            // Previews the total with the new digit appended. With MaxValue 100 and a candidate of
            // 105, the press is rejected and both buffers stay unchanged.
            var newValue = IntegerBuffer.ToDecimalWithDigit(digit) + FractionalBuffer.ToDecimal();
            if (newValue <= MaxValue)
            {
                ValueSource = DecimalValueInputModelSource.Numpad;
                IntegerBuffer.SetNextDigit(digit);
                DecimalValue = newValue;
            }
            else
            {
                // With AutoReset, an overflowing press restarts input with this digit as the first
                // one. For example, with MaxValue 50, value 45 and a press of 7, 457 is over the
                // limit, so the input becomes 7. Without AutoReset the press is ignored. The digit
                // <= MaxValue guard limits the retry to digits that fit on their own.
                if (AutoReset && digit <= MaxValue) /* первая цифра всё ещё может оказаться валидной */
                {
                    Reset();
                    ProcessDigitPressForIntegerPart(digit);
                }
            }
        }

        protected void ProcessDigitPressForFractionalPart(int digit)
        {
            // No leading-zero rule and no AutoReset here; a press that would exceed MaxValue is
            // simply ignored.
            var newValue = IntegerBuffer.ToDecimal() + FractionalBuffer.ToDecimalWithDigit(digit);
            if (newValue <= MaxValue)
            {
                ValueSource = DecimalValueInputModelSource.Numpad;
                FractionalBuffer.SetNextDigit(digit);
                // ValueSource was just set to Numpad, so GetDecimalValue returns the buffer total
                // rather than DefaultValue.
                DecimalValue = GetDecimalValue();
            }
        }

        protected decimal GetDecimalValue()
        {
            // While the source is None, the value shown is DefaultValue rather than the
            // contents of the buffers.
            return !IsReset ? IntegerBuffer.ToDecimal() + FractionalBuffer.ToDecimal() : DefaultValue;
        }

        #region  Property changed handlers
        private void MaxValuePropertyChanged()
        {
            // Re-coerces the dependent bounds so that MinValue and DefaultValue stay at or below
            // the new maximum.
            this.CoerceValue(MinValueProperty);
            this.CoerceValue(DefaultValueProperty);

            var intMaxValue = Math.Truncate(MaxValue);
            // Digit count of the integer part, e.g. MaxValue 1234.56 gives "1234" and so 4. The
            // resulting IntegerPartMaxDigits change finds the lengths already equal, so it does
            // not rewrite MaxValue.
            IntegerPartMaxDigits = intMaxValue.ToString(CurrentCulture).Length;
            Reset();
        }

        private void MinValuePropertyChanged()
        {
            // Re-coerces MaxValue and DefaultValue so that MinValue <= DefaultValue <= MaxValue
            // holds again, then resets the input.
            this.CoerceValue(MaxValueProperty);
            this.CoerceValue(DefaultValueProperty);
            Reset();
        }

        private void IntegerPartMaxDigitsPropertyChanged()
        {
            var intMaxValue = Math.Truncate(MaxValue);
            // Only a digit count that disagrees with MaxValue rebuilds it. For example, 3 gives
            // "999", the culture's separator and MaxFractionalPartString. That MaxValue change
            // then sets the count back to 3, which now matches, so the loop stops.
            if (intMaxValue.ToString(CurrentCulture).Length != IntegerPartMaxDigits)
            {
                MaxValue = decimal.Parse(new string('9', IntegerPartMaxDigits) + DecimalSeparator + MaxFractionalPartString, CurrentCulture);
            }
        }

        private void DefaultValuePropertyChanged()
        {
            // While reset, the shown value follows DefaultValue immediately; during input it is
            // left alone.
            if(IsReset)
            {
                DecimalValue = DefaultValue;
            }
        }

        private void DecimalValuePropertyChanged()
        {
            // StringValue is updated before either event, so handlers read the new text.
            // PreviewValueChanged always fires before ValueChanged.
            StringValue = GetStringRepr(fromDecimalValue: false);

            var handler = PreviewValueChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            handler = ValueChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Dependency property coerce callbacks
        /// <summary>
        /// Values above DefaultMaxValue return DefaultMaxValue unrounded. Values below MinValue are
        /// raised to it, e.g. MinValue 10 turns 5 into 10, and the result is then rounded.
        /// </summary>
        private static object MaxValuePropertyCoerceValue(DependencyObject o, object value)
        {
            var that = (BaseDecimalValueInputModel)o;
            var currValue = (decimal)value;
            if (currValue > DefaultMaxValue)
            {
                return DefaultMaxValue;
            }

            if (currValue < that.MinValue)
            {
                currValue = that.MinValue;
            }
            
            return that.Round(currValue);
        }

        /// <summary>
        /// Negative values become 0, and values above MaxValue become MaxValue. Together with the
        /// MaxValue callback, this keeps 0 &lt;= MinValue &lt;= MaxValue &lt;= DefaultMaxValue.
        /// </summary>
        private static object MinValuePropertyCoerceValue(DependencyObject o, object value)
        {
            var that = (BaseDecimalValueInputModel)o;
            var currValue = (decimal)value;
            if (currValue < decimal.Zero)
            {
                return decimal.Zero;
            }

            if (currValue > that.MaxValue)
            {
                currValue = that.MaxValue;
            }

            return that.Round(currValue);
        }

        /// <summary>
        /// Clamps to the range 1 to 20, e.g. 0 becomes 1 and 25 becomes 20.
        /// </summary>
        private static object IntegerPartMaxDigitsPropertyCoerceValue(DependencyObject o, object value)
        {
            var digits = (int)value;
            if (digits > MaxIntegerPartMaxDigits)
            {
                return MaxIntegerPartMaxDigits;
            }
            return digits < 1 ? 1 : value;
        }

        /// <summary>
        /// Rounds first, then clamps to the range from MinValue to MaxValue, e.g. 12 with the range
        /// 1 to 10 gives 10.
        /// </summary>
        private static object DefaultValuePropertyCoerceValue(DependencyObject o, object value)
        {
            var that = (BaseDecimalValueInputModel)o;
            var currValue = that.Round((decimal)value);
            if (currValue < that.MinValue)
            {
                return that.MinValue;
            }

            return currValue > that.MaxValue ? that.MaxValue : currValue;
        }
        #endregion

        #region Virtual and abstract methods

        /// <summary>
        /// Текстовое представление максимального значения дробной части
        /// </summary>
        protected abstract string MaxFractionalPartString { get; }

        /// <summary>
        /// Буффер для ввода целой части вещественного значения
        /// </summary>
        protected abstract IInputBuffer IntegerBuffer { get; }

        /// <summary>
        /// Буффер для ввода дробной части вещественного значения
        /// </summary>
        protected abstract IInputBuffer FractionalBuffer { get; }

        /// <summary>
        /// SetValue passes true to build the text from DecimalValue; the input handlers pass false.
        /// </summary>
        protected abstract string GetStringRepr(bool fromDecimalValue);
        /// <summary>
        /// Applied by SetValue and every bound coercion, so the subclass decides the stored
        /// precision of the value and its limits.
        /// </summary>
        protected abstract decimal Round(decimal value);
        #endregion
        #region Context dependent properties

        /// <summary>
        /// Same text as SeparatorSymbol; static, so it can be used when building MaxValue from a
        /// digit count.
        /// </summary>
        protected static string DecimalSeparator { get { return CurrentCulture.NumberFormat.NumberDecimalSeparator; } }

        /// <summary>
        /// Plain auto-property rather than a dependency property, so setting it raises no change
        /// callback.
        /// </summary>
        public bool AllowZeroValue { get; set; }

        #endregion

        #region Properties changed handlers

        /// <summary>
        /// Forwarders from the static property-change callbacks to the instance handlers. They read
        /// the current property values instead of the arguments in e.
        /// </summary>
        private static void MaxValueChanged_UpdateCache(BaseDecimalValueInputModel self, DpChangedEventArgs<decimal> e)
        {
            self.MaxValuePropertyChanged();
        }

        private static void MinValueChanged_UpdateCache(BaseDecimalValueInputModel self, DpChangedEventArgs<decimal> e)
        {
            self.MinValuePropertyChanged();
        }

        private static void IntegerPartMaxDigitsChanged_UpdateCache(BaseDecimalValueInputModel self, DpChangedEventArgs<int> e)
        {
            self.IntegerPartMaxDigitsPropertyChanged();
        }

        private static void DefaultValueChanged_UpdateCache(BaseDecimalValueInputModel self, DpChangedEventArgs<decimal> e)
        {
            self.DefaultValuePropertyChanged();
        }

        private static void DecimalValueChanged_UpdateCache(BaseDecimalValueInputModel self, DpChangedEventArgs<decimal> e)
        {
            self.DecimalValuePropertyChanged();
        }

        #endregion
    }
}
