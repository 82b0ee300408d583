/*
 * Builds a money amount from keypad input, keeping its integer and fractional digits in two
 * buffers and recombining them into DecimalValue and a formatted StringValue. Precision, the
 * fractional limit and the offered denominations come from the active currency, which is the
 * additional currency when one is set, and Update rebuilds them whenever that currency or a test
 * precision changes. Digits go to the integer part, to the fraction after the separator, or, in
 * through input, into the fraction from the right while its leading digit moves into the integer
 * part. Denomination keys add a whole nominal.
 */
namespace IxteMex.Model.ValueInput
{
    using Brarovo.Framework.Common.Currency;
    using Common.Ui;
    using Common.Ui.Core.Collections;
    using Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
    using Brarovo.CashServer.Common.Migration;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Framework.Common;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using DecimalValueInputModelSource =
      Common.Ui.MvcFramework.ModelInterfaces.ValueInput.DecimalValueInputModelSource;

    /// <see cref="IMoneyValueInputModel"/>>
    internal sealed class MoneyValueInputModel : BaseDecimalValueInputModel, IMoneyValueInputModel
    {
        /// <summary>
        /// Exposed to callers only through its read-only view; Update refills it.
        /// </summary>
        readonly ObservableCollectionEx<int> denominations = new ObservableCollectionEx<int>();
        readonly IntegerPartBuffer integerPartBuffer = new IntegerPartBuffer();

        /// <summary>
        /// When set, which only SetPrecision does, it replaces the currency's fractional length in
        /// Update.
        /// </summary>
        private int? customPrecision = null;
        /// <summary>
        /// Nines repeated Precision times, e.g. "99" for two decimals; empty when Precision is 0.
        /// </summary>
        private string maxFractionalPartString;
        /// <summary>
        /// Recreated by every Update, so fractional digits already typed are dropped when the
        /// currency or precision changes.
        /// </summary>
        private FractionalPartBuffer fractionalPartBuffer;
        /// <summary>
        /// True only if the setup allows it and the currency shows fractions, has a zero minimum
        /// denomination and has Precision above 0.
        /// </summary>
        private bool throughInputEnabled;
        private readonly bool showCurrency;
        private IAdditionalCurrency additionalCurrency;

        internal MoneyValueInputModel(bool showCurrency = false)
        {
            this.showCurrency = showCurrency;
            Update();
        }

        /// <see cref="IMoneyValueInputModel.Precision"/>
        public int Precision { get; private set; }

        /// <see cref="IMoneyValueInputModel.Denominations"/>
        public IReadOnlyObservableCollection<int> Denominations
        {
            get => this.denominations.ReadOnlyView;
        }

        public override bool DenominationsSupported => true;

        protected override string MaxFractionalPartString => maxFractionalPartString;
        protected override IInputBuffer IntegerBuffer => integerPartBuffer;
        protected override IInputBuffer FractionalBuffer => fractionalPartBuffer;

        [Obsolete("Только для юнит-тестов")]
        internal void SetPrecision(int newPrecision)
        {
            customPrecision = newPrecision;
            Update();
        }

        private void Update()
        {
            // The additional currency, when set, takes priority over the provider's currency;
            // GetStringRepr resolves it the same way.
            var currency = additionalCurrency?.ConvertTo() ?? CurrencyHelper.CurrencyProvider.Currency;

            // A negative length is clamped to 0, which disables the separator and makes the
            // fractional buffer read as zero.
            Precision = Math.Max(customPrecision ?? CurrencyHelper.FractionalPartLength(currency), 0); 

            maxFractionalPartString = new string('9', Precision);
            fractionalPartBuffer = new FractionalPartBuffer(Precision);

            DecimalSeparatorSupported = Precision > 0;
            throughInputEnabled = ModelFactory.CafeSetup.ThroughInputEnabled &&
                                  currency.ShowFractionalPart &&
                                  currency.MinimumDenomination == decimal.Zero &&
                                  DecimalSeparatorSupported;
            // Recomputed so the text follows the new precision and currency format.
            StringValue = GetStringRepr(false);

            // A currency with fewer denominations than the helper's minimum falls back to the
            // helper's default set.
            denominations.Set(currency.Denominations.Count < CurrencyHelper.DenominationsMinimumCount
                                  ? CurrencyHelper.CurrencyDenominations
                                  : currency.Denominations);
        }

        /// <see cref="IBaseDecimalValueInputModel.ProcessDenominationPressing"/>
        public override void ProcessDenominationPressing(int nominal)
        {
            // Zero or negative nominals throw.
            if (nominal < 1)
                throw new ArgumentOutOfRangeException(nameof(nominal), nominal, "Parameter value cannot be less than 1");

            // The amount the press would produce: integer part plus nominal plus the unchanged
            // fraction, e.g. 12.50 and nominal 100 give 112.50.
            var tempValue = integerPartBuffer.ToDecimalWithDenominator(nominal) + fractionalPartBuffer.ToDecimal();

            // Within the limit, the buffer and DecimalValue are updated together; above it the
            // press is dropped unless AutoReset applies.
            if (tempValue <= MaxValue)
            {
                ValueSource = DecimalValueInputModelSource.Other;
                integerPartBuffer.AddDenominator(nominal);
                DecimalValue = tempValue;
            }
            else if (AutoReset && nominal <= MaxValue)
            {
                // The nominal alone fits within MaxValue, so the input is cleared and the press is
                // applied again to the cleared amount.
                Reset();
                ProcessDenominationPressing(nominal);
            }
        }

        public void SetAdditionalCurrency(IAdditionalCurrency currency)
        {
            // The same currency again, including null for null, skips the rebuild, so the current
            // fraction buffer is kept.
            if (object.Equals(additionalCurrency, currency))
                return;

            additionalCurrency = currency;
            Update();
        }

        #region Overrided methods

        protected override string GetStringRepr(bool flag)
        {
            // The text then includes the currency's short name, placed before or after the sum as
            // that currency specifies.
            if (showCurrency)
            {
                var currency = additionalCurrency?.ConvertTo() ?? CurrencyHelper.CurrencyProvider.Currency;

                return DecimalValue.MoneyToStringWithCulture(Precision, decimal.Zero, currency.ShortNameForGui, currency.ShowCurrencyAfterSum);
            }
            else
            {
                return DecimalValue.MoneyToString(Precision, decimal.Zero);
            }
        }

        /// <summary>
        /// Rounds to the current Precision with a zero minimum denomination, the same parameters
        /// the formatting uses.
        /// </summary>
        protected override decimal Round(decimal value) => value.MoneyRound(Precision, decimal.Zero);

        /// <see cref="IBaseDecimalValueInputModel.ProcessDecimalSeparatorPressing"/>
        public override void ProcessDecimalSeparatorPressing()
        {
            // Вся следующая логика необходима, для  сквозного ввода
            // 1) Если разделитель не был нажат, и разрешен сквозной ввод - то конвертируем введённую часть
            // после разделителя в целое и порабатываем это целое
            // 2) Поскольку сквозной ввод - то сбрасываем буфер для дробной части в ноль
            if (!IsDecimalSeparatorPressed && throughInputEnabled)
            {
                // Example with precision 2 and through input showing 0.12: digits 1 and 2 move
                // into the integer part, giving 12, and the fraction is zeroed, so the separator
                // turns 0.12 into 12.
                foreach (var digit in FractionalBuffer.GetBuffer())
                {
                    ProcessDigitPressForIntegerPart(digit);

                    //2
                    ProcessDigitPressForFractionalPart(0);
                }

                // Also rewinds the write position, so digits typed after the separator start at
                // the first decimal place.
                FractionalBuffer.Reset();
            }

            base.ProcessDecimalSeparatorPressing();
        }

        /// <see cref="IBaseDecimalValueInputModel.ProcessDigitPressing"/>
        public override void ProcessDigitPressing(int digit)
        {
            if (throughInputEnabled && !IsDecimalSeparatorPressed)
            {
                // Сквозной ввод: изначально введены суммы, и вторая цифра автоматически добавляет разделитель
                // по этому :
                // 1) Достаем первую цифру из буфера для дробной части и добавляем её в буфер для целой части
                // 2) Устанавливаем в буфер для дробной новое значение без сдвига

                int firstElement = FractionalBuffer.PullFirstElement();
                // PullFirstElement only reads the leading fractional digit; the shift below
                // overwrites it. The whole new amount is checked first, and a digit that would
                // exceed MaxValue is dropped with both buffers unchanged. Trace with precision 2
                // after typing 1 and 2 (0.12): pressing 3 moves 1 into the integer part and shifts
                // the fraction to 23, giving 1.23.
                if (integerPartBuffer.ToDecimalWithDigit(firstElement) +
                    fractionalPartBuffer.ToDecimalWithDigitWithShift(digit) <= this.MaxValue)
                {
                    ProcessDigitPressForIntegerPart(firstElement);
                    ProcessDigitPressForFractionalPartWithThroughInput(digit);
                }
            }
            else if (IsDecimalSeparatorPressed)
            {
                // After the separator, digits fill the fraction from its first decimal place
                // onward.
                ProcessDigitPressForFractionalPart(digit);
            }
            else
            {
                // Если десятичный разделитель не было нажат - а сквозной ввод был отключен - просто добавляем цифру в буфер для целой части
                ProcessDigitPressForIntegerPart(digit);
            }
            // The text is refreshed after every press, including one whose digit was dropped.
            this.StringValue = GetStringRepr(false);
        }

        /// <see cref="IBaseValueInputModel.ProcessLetterPressing"/>
        public override void ProcessLetterPressing(string letter)
        {
            // Letters never enter a money amount; only the text is refreshed.
            this.StringValue = GetStringRepr(false);
        }

        /// <summary>
        /// The shifted fraction is applied only if the resulting amount stays within MaxValue;
        /// otherwise the digit is dropped.
        /// </summary>
        private void ProcessDigitPressForFractionalPartWithThroughInput(int digit)
        {
            // The integer part has already been updated by the caller, so this checks the final
            // amount.
            var newValue = IntegerBuffer.ToDecimal() + FractionalBuffer.ToDecimalWithDigitWithShift(digit);

            if (newValue <= this.MaxValue)
            {
                this.ValueSource = DecimalValueInputModelSource.Other;
                FractionalBuffer.SetNextDigitWithShift(digit);
                // The value is rebuilt from the buffers by the base class instead of taking
                // newValue directly.
                this.DecimalValue = this.GetDecimalValue();
            }
        }

        #endregion Overrided methods

        /// <summary>
        /// Integer digits kept as text. After a denomination press it remembers the sum's trailing
        /// zeros, and the next digits fill those zeros from the right instead of extending the
        /// number: 100, then 5, gives 105, then 7 gives 157, and only further digits append, as in
        /// 1578.
        /// </summary>
        private sealed class IntegerPartBuffer : IInputBuffer
        {
            readonly StringBuilder buffer = new StringBuilder(20);
            readonly StringBuilder tempBuffer = new StringBuilder(20);

            /// <summary>
            /// zerosCount is the number of trailing zeros of the last denomination sum; zerosRemain
            /// counts those not yet filled by typed digits.
            /// </summary>
            private int zerosCount;
            private int zerosRemain;

            public decimal ToDecimalWithDigitWithShift(int digit)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            ///     Добавляет цифру в буфер, после чего её можно конвертировать в КТ
            /// </summary>
            /// <param name="digit">Цифра</param>
            public void SetNextDigit(int digit)
            {
                // With no pending zeros the digit is appended, but a leading zero is ignored so
                // the text never starts with 0.
                if (zerosRemain == 0)
                {
                    if (digit == 0 && buffer.Length == 0)
                        return;

                    buffer.Append(digit);
                }
                else
                {
                    // Удобочитаемость уступает производительности
                    for (int i = buffer.Length - zerosCount + 1; i < buffer.Length; i++)
                        buffer[i - 1] = buffer[i];

                    // The loop above has moved the digits inside the zero region one place left,
                    // and the new digit takes the last position.
                    buffer[buffer.Length - 1] = digit.ToString()[0];
                    zerosRemain--;
                }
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

            public void AddDenominator(decimal nominal)
            {
                // The nominal is added numerically, so carries into higher digits work, e.g. 950
                // plus 100 gives 1050.
                var currentResult = ToDecimal() + nominal;

                var tempValue = currentResult.ToString();

                buffer.Length = 0;
                buffer.Append(tempValue);

                // Counts only the trailing zeros of the new sum, e.g. 1050 gives 1 and 1000 gives
                // 3.
                zerosCount = tempValue.Reverse()
                   .TakeWhile(c => c == '0')
                   .Count();

                zerosRemain = zerosCount;
            }

            /// <summary>
            /// An empty buffer reads as "0", so ToDecimal always has something to parse.
            /// </summary>
            public override string ToString() => buffer.Length == 0 ? "0" : buffer.ToString();

            /// <summary>
            ///     Конвериктрует значение буфера в КТ
            /// </summary>
            /// <returns></returns>
            public decimal ToDecimal() => decimal.Parse(this.ToString());

            /// <summary>
            ///     Вычисляет будущее значение если подставить цифру в буфер и вызвать <see cref="SetNextDigit"/>
            /// </summary>
            /// <param name="digit">Цифра</param>
            /// <returns></returns>
            public decimal ToDecimalWithDigit(int digit)
            {
                // Repeats the steps of SetNextDigit on a copy and leaves the buffer untouched;
                // with no pending zeros, "0" followed by the digit parses to the digit itself.
                if (zerosRemain == 0)
                    return decimal.Parse(ToString() + digit);

                tempBuffer.Length = 0;
                tempBuffer.Append(buffer);

                for (int i = tempBuffer.Length - zerosCount + 1; i < tempBuffer.Length; i++)
                    tempBuffer[i - 1] = tempBuffer[i];

                tempBuffer[tempBuffer.Length - 1] = digit.ToString()[0];

                return decimal.Parse(tempBuffer.ToString());
            }

            /// <summary>
            ///     Вычисляет будущее значение если подставить номинал в буфер и вызвать <see cref="AddDenominator"/>
            /// </summary>
            /// <param name="nominal"></param>
            /// <returns></returns>
            public decimal ToDecimalWithDenominator(int nominal)
            {
                // Pending zeros do not matter here, because the nominal is added to the numeric
                // value.
                return this.ToDecimal() + nominal;
            }

            /// <summary>
            ///    Сбрасывает буфер
            /// </summary>
            public void Reset()
            {
                // The counters are cleared too, so later digits do not fill zeros left over from
                // an earlier denomination.
                buffer.Length = 0;
                zerosCount = 0;
                zerosRemain = 0;
            }
        }

        /// <summary>
        /// Fixed-width text of Precision digits, initially all '0' and read as 0 followed by those
        /// digits, e.g. "05" is 0.05. It supports writes at a wrapping position and shifted
        /// right-to-left entry for through input. With Precision 0 no text is allocated and it
        /// reads as zero.
        /// </summary>
        private sealed class FractionalPartBuffer : IInputBuffer
        {
            private const char Empty = '0';

            private readonly int precision;
            private readonly StringBuilder buffer;
            private readonly StringBuilder tempBuffer;

            private readonly int lastElementIndex;
            private int nextPosition;

            public FractionalPartBuffer(int precision)
            {
                if (precision < 0)
                    throw new ArgumentOutOfRangeException(nameof(precision), precision, "precision must be greater or equal to zero");

                this.precision = precision;

                if (precision == 0)
                    return;

                // Capacity and maximum capacity both equal precision, so the text cannot grow
                // beyond its fixed width.
                buffer = new StringBuilder(precision, precision);
                tempBuffer = new StringBuilder(precision);

                buffer.Append(new string(Empty, precision));
                lastElementIndex = buffer.Length - 1;
            }

            /// <summary>
            ///     Добавляет цифру в буфер со сдвигом цифры в "влево"
            ///     То есть, если буфер содержал 123, после вызова SetNextDigitWithShift(4) - буфер будет содержать 234
            /// </summary>
            /// <param name="digit"></param>

            public void SetNextDigitWithShift(int digit)
            {
                for (int i = 0; i < lastElementIndex; i++)
                {
                    buffer[i] = buffer[i + 1];
                }
                buffer[buffer.Length - 1] = digit.ToString()[0];
            }
            /// <summary>
            ///     Добавляет цифру в буфер, после чего её можно конвертировать в КТ
            /// </summary>
            /// <param name="digit">Цифра</param>
            public void SetNextDigit(int digit)
            {
                // With precision 2 and "00", digits 5, 7 and 9 give "50", "57" and then "97",
                // because the position wraps back to the first place.
                buffer[nextPosition] = digit.ToString()[0];

                if (++nextPosition == buffer.Length)
                    nextPosition = 0;
            }

            public int PullFirstElement()
            {
                // Reads without removing; the next shifted write overwrites this digit.
                return int.Parse(buffer[0].ToString());
            }

            public override string ToString()
            {
                return buffer.ToString();
            }

            public decimal ToDecimal()
            {
                // Parsed with the invariant culture, so the '.' is read as the separator whatever
                // the current culture.
                return precision == 0
                           ? decimal.Zero
                           : decimal.Parse("0." + buffer, CultureInfo.InvariantCulture);
            }

            public decimal ToDecimalWithDigit(int digit)
            {
                tempBuffer.Length = 0;
                tempBuffer.Append(buffer);
                // Preview of SetNextDigit on a copy, e.g. "50" with next position 1 and digit 7
                // gives 0.57.
                tempBuffer[nextPosition] = digit.ToString()[0];

                return decimal.Parse("0." + tempBuffer, CultureInfo.InvariantCulture);
            }

            public decimal ToDecimalWithDigitWithShift(int digit)
            {
                tempBuffer.Length = 0;
                tempBuffer.Append(buffer);

                for (int i = 0; i < lastElementIndex; i++)
                {
                    tempBuffer[i] = tempBuffer[i + 1];
                }
                // Preview of SetNextDigitWithShift on a copy, e.g. "12" with digit 3 gives 0.23.
                tempBuffer[lastElementIndex] = digit.ToString()[0];

                return decimal.Parse("0." + tempBuffer, CultureInfo.InvariantCulture);
            }

            public void Reset()
            {
                if (precision == 0)
                    return;

                // The width stays fixed; every digit returns to '0' and the write position returns
                // to the start.
                for (int i = 0; i < buffer.Length; i++)
                    buffer[i] = Empty;

                nextPosition = 0;
            }

            public List<int> GetBuffer()
            {
                // Digits in order from the first decimal place, e.g. "12" gives [1, 2].
                return buffer.ToString().ToArray().Select(element => int.Parse(element.ToString())).ToList();
            }
        }
    }
}
