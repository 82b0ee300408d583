/*
 * Keypad input model for decimal numbers with up to five fractional digits. Digits typed before
 * the separator go to an integer buffer that drops leading zeros. Digits typed after it go to a
 * fixed-width fractional buffer sized to Precision, and the base class reads both buffers through
 * IntegerBuffer and FractionalBuffer. Mode Count or Weight sets Precision to 0 or 3. A precision
 * change resizes the fractional buffer, re-coerces the limits and resets input, and moves Mode
 * back to Custom when the precision no longer matches. Each key press first passes
 * ConfirmPermission, and an optional FractionalMaxValue caps the value while it is typed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.CustomControls.Numpad;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using static IxteMex.Common.Ui.MvcFramework.View;

namespace IxteMex.Model.ValueInput
{
    internal sealed class NumberValueInputModel : BaseDecimalValueInputModel, INumberValueInputModel
    {
        /// <summary>
        /// Upper bound for Precision, the fixed capacity of the fractional buffer, and the default
        /// Precision.
        /// </summary>
        private const int MaxPrecision = 5;

        #region Mode property

        /// <summary>
        /// <see cref="DependencyProperty"/> описывающий свойство <see cref="Mode"/>.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
             DependencyPropertyHelper<NumberValueInputModel>.Register(o => o.Mode, NumberValueInputModelMode.Custom, ModeChanged_UpdateCache);

        public NumberValueInputModelMode Mode
        {
            get { return (NumberValueInputModelMode) GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        private static void ModeChanged_UpdateCache(NumberValueInputModel self, DpChangedEventArgs<NumberValueInputModelMode> e)
        {
            self.ModePropertyChanged();
        }

        #endregion

        #region Precision property
        /// <summary>
        /// <see cref="DependencyProperty"/> описывающий свойство <see cref="Precision"/>.
        /// </summary>
        public static readonly DependencyProperty PrecisionProperty =
            DependencyPropertyHelper<NumberValueInputModel>.Register(o => o.Precision, MaxPrecision, PrecisionChanged_UpdateCache, PrecisionPropertyCoerceValue);

        public int Precision
        {
            get { return (int) GetValue(PrecisionProperty); }
            set { SetValue(PrecisionProperty, value); }
        }

        private static void PrecisionChanged_UpdateCache(NumberValueInputModel self, DpChangedEventArgs<int> e)
        {
            self.PrecisionPropertyChanged();
        }
        #endregion

        /// <summary>
        /// Holds the digits typed before the separator; the next field holds those typed after it.
        /// Both reach the base class through the IntegerBuffer and FractionalBuffer overrides.
        /// </summary>
        private readonly IntegerPartBuffer integerPartBuffer = new IntegerPartBuffer();
        private readonly FractionalPartBuffer fractionalPartBuffer = new FractionalPartBuffer();

        /// <summary>
        /// When set, the next key press or reset first asks for this permission; see
        /// ConfirmPermission.
        /// </summary>
        public Permission Permission { get; set; }

        /// <summary>
        /// The separator starts enabled to match the default Precision of five, and StringValue is
        /// seeded from the current state.
        /// </summary>
        public NumberValueInputModel()
        {
            DecimalSeparatorSupported = true;
            StringValue = GetStringRepr(false);
        }

        public override bool DenominationsSupported
        {
            get { return false; }
        }

        protected override string MaxFractionalPartString
        {
            // Largest fraction allowed at the current precision; for example, Precision 3 gives
            // "999".
            get { return new String('9', Precision); }
        }

        protected override IInputBuffer IntegerBuffer
        {
            get { return integerPartBuffer; }
        }

        protected override IInputBuffer FractionalBuffer
        {
            get { return fractionalPartBuffer; }
        }

        #region FractionalMaxValue property

        /// <summary>
        /// Optional cap on the whole typed value. Digit and separator presses that would exceed it
        /// are refused, and the separator is disabled once the integer part alone passes the cap's
        /// whole part.
        /// </summary>
        public decimal? FractionalMaxValue { get; set; }

        public override void ProcessDenominationPressing(int nominal)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// In fractional entry, when AutoReset is false, a digit is refused if Precision digits are
        /// already typed, or if the integer part plus the fraction with this digit would exceed
        /// FractionalMaxValue. Example with cap 2.5 and "2." typed: digit 7 gives 2.7 and is
        /// dropped, while digit 3 gives 2.3 and is passed to the base.
        /// </summary>
        public override void ProcessDigitPressing(int digit)
        {
            if (!ConfirmPermission())
                return;

            if (IsDecimalSeparatorPressed && !AutoReset)
            {
                if (FractionalBuffer.GetBuffer().Count == Precision)
                    return;

                if (FractionalMaxValue.HasValue)
                {
                    if (IntegerBuffer.ToDecimal() + FractionalBuffer.ToDecimalWithDigit(digit) > FractionalMaxValue.Value)
                    {
                        return;
                    }
                }
            }

            base.ProcessDigitPressing(digit);


            // After an integer digit, an integer part above the cap's whole part leaves no room
            // for a fraction, so the separator is disabled. With cap 2.5, typing 3 disables it,
            // and Reset turns it back on.
            if (FractionalMaxValue.HasValue && !IsDecimalSeparatorPressed)
            {
                if (IntegerBuffer.ToDecimal() > Math.Truncate(FractionalMaxValue.Value))
                {
                    DecimalSeparatorSupported = false;
                }
            }
        }

        public override void ProcessLetterPressing(string letter)
        {
            if (!ConfirmPermission())
                return;

            // Letters are refused like digits once the fractional part holds Precision digits.
            if (IsDecimalSeparatorPressed && !AutoReset && FractionalBuffer.GetBuffer().Count == Precision)
                return;

            base.ProcessLetterPressing(letter);
        }

        public override void ProcessDecimalSeparatorPressing()
        {
            if (!ConfirmPermission())
                return;

            // The separator is refused when the integer part already exceeds the cap's whole part,
            // for example 3 with cap 2.5.
            if (FractionalMaxValue.HasValue && !IsDecimalSeparatorPressed)
            {
                if (IntegerBuffer.ToDecimal() > Math.Truncate(FractionalMaxValue.Value))
                {
                    return;
                }
            }

            // With a cap set, a further separator press is ignored once fractional digits have
            // been typed.
            if (FractionalMaxValue.HasValue && IsDecimalSeparatorPressed)
            {
                if (FractionalBuffer.GetBuffer().Count > 0)
                    return;
            }

            base.ProcessDecimalSeparatorPressing();
        }

        public override void Reset()
        {
            if (!ConfirmPermission())
                return;

            base.Reset();
            // Restores the separator that ProcessDigitPressing may have disabled, unless Precision
            // is 0, where it stays off.
            if (FractionalMaxValue.HasValue)
                DecimalSeparatorSupported = Precision != 0;
        }

        #endregion

        /// <summary>
        /// Returns true without a prompt when no Permission is set. Otherwise the permission check
        /// is shown: a null result refuses the action, and any other result clears Permission, so
        /// later presses on this model go through without asking again.
        /// </summary>
        public bool ConfirmPermission()
        {
            if (Permission == null)
                return true;

            var result = ViewManager.MessageBox.ShowCheckPermission(Permission, false, false, null);
            if (result == null)
                return false;

            Permission = null;
            
            return true;
        }

        /// <summary>
        /// Builds the display text from DecimalValue, from DefaultValue while reset, or from the
        /// typed buffers. In the first two cases a separator is appended when fractional digits
        /// were typed but the formatted number shows none. From the buffers, integer "12" and
        /// fraction "05" give "12", the separator, then "05".
        /// </summary>
        protected override string GetStringRepr(bool fromDecimalValue)
        {
            string repr;
            var lenFractionalPart = Math.Min(Precision, fractionalPartBuffer.GetLenght());

            if (fromDecimalValue)
            {
                repr = DecimalValue.ToString(CurrentCulture);
                return lenFractionalPart > 0 && !repr.Contains(DecimalSeparator) ? repr + DecimalSeparator : repr;
            }

            if (IsReset)
            {
                repr = DefaultValue.ToString(CurrentCulture);
                return lenFractionalPart > 0 && !repr.Contains(DecimalSeparator) ? repr + DecimalSeparator : repr;
            }

            repr = integerPartBuffer.ToString();
            // The separator shows as soon as it is pressed, before any fractional digit is typed.
            if (IsDecimalSeparatorPressed || fractionalPartBuffer.GetLenght() > 0)
                repr += DecimalSeparator;

            if (lenFractionalPart > 0 && !fractionalPartBuffer.IsEmpty)
                repr += fractionalPartBuffer.ToString();

            return repr;
        }

        protected override decimal Round(decimal value)
        {
            // Rounds half away from zero at the current precision; for example, 1.005 with
            // Precision 2 gives 1.01.
            return Math.Round(value, Precision, MidpointRounding.AwayFromZero);
        }

        private void ModePropertyChanged()
        {
            // Count fixes Precision at 0 and Weight at 3; Custom keeps whatever Precision is set.
            switch (Mode)
            {
                case NumberValueInputModelMode.Count:
                    Precision = 0;
                    break;
                case NumberValueInputModelMode.Weight:
                    Precision = 3;
                    break;
            }
        }

        private void PrecisionPropertyChanged()
        {
            // Precision 0 means whole numbers only, so the separator key is disabled.
            DecimalSeparatorSupported = Precision != 0;

            // Re-runs the coercion of the three limits so they are evaluated against the new
            // precision.
            CoerceValue(MaxValueProperty);
            CoerceValue(MinValueProperty);
            CoerceValue(DefaultValueProperty);

            // Resizes the fractional buffer and clears it when the size changes; Precision 3 gives
            // three empty slots.
            fractionalPartBuffer.SetPrecision(Precision);

            // Calls the base Reset directly, so no permission prompt is shown and this class's
            // FractionalMaxValue handling in Reset is skipped.
            base.Reset();

            // A precision that no longer matches the preset of Count (0) or Weight (3) moves Mode
            // to Custom; for example, Weight with Precision set to 2 becomes Custom. Custom
            // changes no precision in ModePropertyChanged, so the two handlers do not loop.
            switch (Mode)
            {
                case NumberValueInputModelMode.Custom:
                    break;
                case NumberValueInputModelMode.Count:
                    if (Precision == 0)
                        break;
                    Mode = NumberValueInputModelMode.Custom;
                    break;
                case NumberValueInputModelMode.Weight:
                    if (Precision == 3)
                        break;
                    Mode = NumberValueInputModelMode.Custom;
                    break;
            }
        }

        /// <summary>
        /// Clamps Precision to the range 0 to MaxPrecision: -1 becomes 0 and 7 becomes 5.
        /// </summary>
        private static object PrecisionPropertyCoerceValue(DependencyObject o, object value)
        {
            var intValue = (int)value;

            if (intValue < 0)
                return 0;
            
            if (intValue > MaxPrecision)
                return MaxPrecision;

            return intValue;
        }

        /// <summary>
        /// Integer-part digits kept as text. Only SetNextDigit, ToString, ToDecimal,
        /// ToDecimalWithDigit and Reset work; the other members throw NotSupportedException.
        /// </summary>
        private sealed class IntegerPartBuffer : IInputBuffer
        {
            private readonly StringBuilder buffer = new StringBuilder(20);

            public decimal ToDecimalWithDigitWithShift(int digit)
            {
                throw new NotSupportedException();
            }

            public void SetNextDigit(int digit)
            {
                // Leading zeros are dropped, so typing 0, 0, 7 stores "7".
                if (digit == 0 && buffer.Length == 0)
                    return;
                buffer.Append(digit);
            }

            public void SetNextDigitWithShift(int digit)
            {
                throw new NotSupportedException();
            }

            public int PullFirstElement()
            {
                throw new NotSupportedException();
            }

            public List<int> GetBuffer()
            {
                throw new NotSupportedException();
            }

            public override string ToString()
            {
                // An empty buffer reads as "0", which also gives the parse methods below a valid
                // number.
                return buffer.Length == 0 ? "0" : buffer.ToString();
            }

            public decimal ToDecimal()
            {
                return Decimal.Parse(ToString());
            }

            public decimal ToDecimalWithDigit(int digit)
            {
                // Value as if the digit were appended: "12" with 3 gives 123, and the buffer
                // itself is unchanged.
                return Decimal.Parse(ToString() + digit.ToString());
            }

            public void Reset()
            {
                buffer.Length = 0;
            }
        }

        /// <summary>
        /// Fractional digits in fixed slots, one per precision place; unused slots hold a space.
        /// </summary>
        private sealed class FractionalPartBuffer : IInputBuffer
        {
            private const char Empty = ' ';

            private readonly StringBuilder buffer;
            private int nextPosition;
            private readonly StringBuilder tempBuffer = new StringBuilder();

            public FractionalPartBuffer()
            {
                // Capacity and maximum capacity are both MaxPrecision, so the buffer never exceeds
                // five slots; it starts filled with spaces.
                buffer = new StringBuilder(MaxPrecision, MaxPrecision);
                buffer.Append(new String(Empty, MaxPrecision));
            }

            public bool IsEmpty
            {
                // True only when the buffer has no slots, that is at Precision 0, not when no
                // digits have been typed.
                get { return buffer.Length == 0; }
            }

            public decimal ToDecimalWithDigitWithShift(int digit)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Writes the digit into the next slot and wraps to the first slot after the last one,
            /// so with two slots a third digit overwrites the first.
            /// </summary>
            public void SetNextDigit(int digit)
            {
                buffer[nextPosition] = digit.ToString()[0];
                nextPosition += 1;
                if (nextPosition == buffer.Length)
                    nextPosition = 0;
            }

            public void SetNextDigitWithShift(int digit)
            {
                throw new NotSupportedException();
            }

            public int PullFirstElement()
            {
                throw new NotSupportedException();
            }

            public List<int> GetBuffer()
            {
                // Returns digits only, skipping spaces: "12 " gives [1, 2], so Count is the number
                // of typed digits.
                return buffer.ToString()
                    .Where(c => Char.IsDigit(c))
                    .Select(c => c - '0')
                    .ToList();
            }

            public override string ToString()
            {
                // Trailing empty slots are trimmed, so "12   " reads as "12".
                return buffer.ToString().TrimEnd();
            }

            public decimal ToDecimal()
            {
                // Parsed with the invariant culture because the text is built with a dot.
                // Decimal.Parse allows trailing spaces, so "0.12   " gives 0.12.
                return IsEmpty
                    ? Decimal.Zero
                    : Decimal.Parse("0." + buffer.ToString(), CultureInfo.InvariantCulture);
            }

            public decimal ToDecimalWithDigit(int digit)
            {
                // Copies the slots and places the digit in the next free one without touching the
                // real buffer: "12   " with next slot 2 and digit 5 gives 0.125.
                tempBuffer.Length = 0;
                tempBuffer.Append(buffer);
                tempBuffer[nextPosition] = digit.ToString()[0];

                return Decimal.Parse("0." + tempBuffer.ToString(), CultureInfo.InvariantCulture);
            }

            public void SetPrecision(int precision)
            {
                if (precision == buffer.Length)
                    return;

                // Shrinks or grows to the new precision, then refills every slot with a space and
                // restarts at the first slot.
                buffer.Length = precision;
                Reset();
            }

            public void Reset()
            {
                for (var i = 0; i < buffer.Length; i++)
                    buffer[i] = Empty;
                nextPosition = 0;
            }

            public int GetLenght()
            {
                // Number of typed digits, taken as the text length after trailing empty slots are
                // trimmed.
                return ToString().Length;
            }
        }
    }
}
