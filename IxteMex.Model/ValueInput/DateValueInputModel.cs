/*
 * Edits a date as three fixed-width digit buffers, day (2), month (2) and year (4), shown joined
 * by dots. A digit press overwrites the character under the current part's cursor, adjusts the
 * part to a number within its range, and moves to the next part once that part's cursor wraps back
 * to its start. The decimal separator moves to the next part, and backspace moves to the previous
 * one. Moving between parts recomputes the day limit from the month and year and updates
 * EditedSymbol. DateValue turns the buffers into a DateTime, falling back to DefaultValue when
 * they do not form a real date.
 */
using System;
using System.Linq;
using System.Text;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model.ValueInput
{
    /// <summary>
    /// Модель ввода значений даты
    /// </summary>
    internal sealed class DateValueInputModel : BaseValueInputModel, IDateValueInputModel
    {
        /// <summary>
        /// Буфер для части даты.
        /// </summary>
        private sealed class DatePartBuffer
        {
            /// <summary>
            /// Holds the part's digits as characters, zero-padded to the part's length by Reset.
            /// </summary>
            private readonly StringBuilder buffer = new StringBuilder();

            public int Length
            {
                get { return length; }
            }

            private int currPos;

            /// <summary> Позиция, куда будет вводиться следующий символ </summary>
            public int CurrPos
            {
                get { return currPos; }
                // A position at or past the end wraps to 0. SetNextDigit reports that wrap as
                // "move to the next part".
                private set
                {
                    if (value >= length)
                    {
                        currPos = 0;
                    }
                    else if (currPos < 0)
                    {
                        currPos = length - 1;
                    }
                    else
                    {
                        currPos = value;
                    }
                }
            }

            private readonly int minValue;
            private int maxValue;

            public int MaxValue
            {
                // Lowering the limit clamps a current value above it, e.g. day "31" with a new
                // limit of 30 becomes "30" and its cursor returns to the start.
                set
                {
                    maxValue = value;
                    if (ToInt() > maxValue)
                    {
                        Reset(maxValue);
                    }
                }
            }

            private readonly int length;

            /// <summary>
            /// minValue defaults to 1, so the day and month parts never accept 00.
            /// </summary>
            public DatePartBuffer(int length, int value, int maxValue, int minValue = 1)
            {
                this.length = length;
                Reset(value);
                this.maxValue = maxValue;
                this.minValue = minValue;
            }

            /// <summary> Ввести следующий символ в буфер </summary>
            /// <returns> true - сдвигать выбраную часть даты в следующее поле; false - остаться в этом поле.</returns>
            public bool SetNextDigit(int digit)
            {
                // The digit is written first, and only then is the whole part checked against the
                // range.
                buffer[CurrPos] = digit.ToString()[0];
                if (ToInt() > maxValue || ToInt() < minValue)
                {
                    // Searches, from the cursor onward, for a position where the digit fits inside
                    // the minimum or the maximum pattern. For example, with month "12", cursor 0
                    // and a press of 3: at position 0, "31" and "32" are too large; at position 1,
                    // "01" becomes "03", which fits. The month is set to 3 and the cursor moves to
                    // 2, which wraps to 0.
                    var newDigit = digit.ToString()[0];
                    var forFind = new[] { minValue.ToString("D" + length), maxValue.ToString("D" + length) };
                    for (var i = CurrPos; i < length; i++)
                    {
                        foreach (var pattern in forFind.Select(s => new StringBuilder(s)))
                        {
                            pattern[i] = newDigit;
                            var tryToValue = int.Parse(pattern.ToString());
                            if (tryToValue <= maxValue && tryToValue >= minValue)
                            {
                                Reset(tryToValue);
                                CurrPos = i + 1;
                                // True when the matching position was the last one, so the cursor
                                // wrapped and input moves on to the next part.
                                return CurrPos == 0;
                            }
                        }
                    }
                    // No pattern fits, so the part falls back to its minimum; the increment below
                    // then puts the cursor at position 1.
                    Reset(minValue);
                }
                // True only when this press moved the cursor past the last digit.
                return ++CurrPos == 0;
            }

            public override string ToString()
            {
                return buffer.ToString();
            }

            public int ToInt()
            {
                return int.Parse(ToString());
            }

            /// <summary> Сброс до значения </summary>
            public void Reset(int value)
            {
                buffer.Clear();
                // "D" formatting pads with zeros, e.g. 7 with length 2 gives "07". The cursor goes
                // back to the part's start.
                buffer.Append(value.ToString("D" + length));
                CurrPos = 0;
            }
        }

        /// <summary>
        /// Fixed order: day, month, year. Indices 0, 1 and 2 are used by DateValue, by the
        /// day-limit calculation and by ToString.
        /// </summary>
        private readonly DatePartBuffer[] inputBuffers;

        private int currentBuffer;
        private int CurrentBuffer { 
            get { return currentBuffer; }
            // Wraps in both directions: from year, forward goes to day; from day, backward goes to
            // year. After the move, the day limit is set from the current month and year, and
            // EditedSymbol is recomputed as the earlier parts' lengths plus one separator each,
            // plus the cursor. For example, cursor 1 in the year part gives 3 + 3 + 1 = 7.
            set
            {
                if (value >= inputBuffers.Length)
                {
                    currentBuffer = 0;
                }
                else if (value < 0)
                {
                    currentBuffer = inputBuffers.Length - 1;
                }
                else
                {
                    currentBuffer = value;
                }

                inputBuffers[0].MaxValue = DateTime.DaysInMonth(inputBuffers[2].ToInt(), inputBuffers[1].ToInt());
                EditedSymbol = inputBuffers.Take(currentBuffer).Sum(b => b.Length + 1) + inputBuffers[currentBuffer].CurrPos;
            }
        }

        public override event EventHandler ValueChanged;
        public override event EventHandler PreviewValueChanged;

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public DateValueInputModel(DateTime currentValue)
        {
            DecimalSeparatorSupported = true;
            // Initial limits: day 30 (replaced with the real month length when the DateValue
            // setter moves to the day part), month 12, and a year range from 100 years before the
            // current year up to the current year.
            inputBuffers = new[]
            {
                new DatePartBuffer(2, currentValue.Day, 30),
                new DatePartBuffer(2, currentValue.Month, 12),
                new DatePartBuffer(4, currentValue.Year, DateTime.Today.Year, DateTime.Today.Year - 100),
            };
            // DefaultValue must be set before DateValue, because the DateValue getter falls back
            // to it for impossible dates.
            DefaultValue = currentValue;
            DateValue = currentValue;
            StringValue = ToString();
        }

        /// <summary>
        /// Reports the culture's date separator, although ToString always joins the parts with ".".
        /// </summary>
        public override string SeparatorSymbol
        {
            get { return CurrentCulture.DateTimeFormat.DateSeparator; }
        }

        /// <summary>
        /// Возможность ввода десятичного разделителя
        /// </summary>
        public override bool DecimalSeparatorSupported { get; protected set; }

        /// <summary>
        /// Возможность ввода купюр с плавающей номинацией
        /// </summary>
        public override bool DenominationsSupported
        {
            get { return false; }
        }

        #region Backspace properties
        public override bool BackspaceSupported
        {
            get { return true; }
        }

        public override bool BackspaceEnabled
        {
            get { return true; }
        }
        #endregion

        public override void ProcessDigitPressing(int digit)
        {
            // Uses the field directly, so the setter, with its day-limit update, runs only when
            // the part's cursor has wrapped.
            if (inputBuffers[currentBuffer].SetNextDigit(digit))
            {
                CurrentBuffer++;
            }
            StringValue = ToString();
            // Recomputed here because a press that stays within a part moves the cursor without
            // going through the CurrentBuffer setter.
            EditedSymbol = inputBuffers.Take(currentBuffer).Sum(b => b.Length + 1) + inputBuffers[currentBuffer].CurrPos;
            Raise(PreviewValueChanged);
            Raise(ValueChanged);
        }

        public override void ProcessLetterPressing(string letter)
        {
            // Letters change nothing; only the text is rebuilt.
            StringValue = ToString();
        }

        public override void ProcessDecimalSeparatorPressing()
        {
            // The separator key jumps to the next part; that part's cursor stays where it was last
            // left. The text is unchanged, so StringValue is not rebuilt.
            CurrentBuffer++;
            Raise(PreviewValueChanged);
            Raise(ValueChanged);
        }

        public override bool IsDecimalSeparatorPressed { get; protected set; }

        public override void ProcessDenominationPressing(int nominal)
        {
            throw new NotSupportedException();
        }

        public override void ProcessBackspacePressing()
        {
            // Backspace only moves to the previous part; no digits are cleared.
            CurrentBuffer--;
            Raise(PreviewValueChanged);
            Raise(ValueChanged);
        }

        public override void Reset()
        {
            // Restores DefaultValue, which the constructor sets to the initial date and which
            // callers can change through its public setter.
            DateValue = DefaultValue;
            Raise(PreviewValueChanged);
            Raise(ValueChanged);
        }

        public DateTime DefaultValue { get; set; }

        public DateTime DateValue
        {
            get
            {
                try
                {
                    // A combination that is not a real date, e.g. day 31 with month 04 while the
                    // month is still being typed, makes the DateTime constructor throw
                    // ArgumentException.
                    return new DateTime(inputBuffers[2].ToInt(), inputBuffers[1].ToInt(), inputBuffers[0].ToInt());
                }
                catch (ArgumentException)
                {
                    return DefaultValue;
                }
            }
            private set
            {
                // Overwrites all three parts, then returns to the day part. That move sets the day
                // limit for the new month and year and refreshes EditedSymbol.
                inputBuffers[0].Reset(value.Day);
                inputBuffers[1].Reset(value.Month);
                inputBuffers[2].Reset(value.Year);
                CurrentBuffer = 0;
                StringValue = ToString();
            }
        }

        public bool IsValid
        {
            get { return true; }
        }

        public override string ToString()
        {
            // Parts keep their zero padding, e.g. day 7 and month 3 give "07.03." followed by the
            // four-digit year.
            return string.Join(".", inputBuffers.Select(b => b.ToString()));
        }
    }
}
