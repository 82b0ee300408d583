/*
 * Keypad input model for durations shown as hours and minutes. Digits fill an hours buffer until
 * the separator key is pressed; after that they fill a two-digit minutes buffer, and pressing the
 * separator again switches back. Denomination keys add whole minutes and carry into hours. Each
 * change to TimeSpanValue, rebuilt from the two buffers or taken from DefaultValue, refreshes
 * StringValue as "HH:MM" and raises PreviewValueChanged, then ValueChanged. After Reset the value
 * shows DefaultValue and IsReset stays true until the next key press.
 */
using System;
using System.Windows;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.CustomControls.Numpad;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model.ValueInput
{
    internal sealed class TimeSpanValueInputModel : BaseValueInputModel, ITimeSpanValueInputModel
    {
        /// <summary>
        /// Hours and minutes typed so far; GetInterval combines them into the value.
        /// </summary>
        private readonly HoursBuffer hours = new HoursBuffer();
        private readonly MinutesBuffer minutes = new MinutesBuffer();

        #region IsDecimalSeparatorPressed property

        /// <summary>
        /// Ключ <see cref="DependencyProperty"/> описывающий доступное для записи свойство <see cref="IsDecimalSeparatorPressed"/>.
        /// </summary>
        private static readonly DependencyPropertyKey IsDecimalSeparatorPressedPropertyKey =
             DependencyPropertyHelper<TimeSpanValueInputModel>.RegisterReadOnly(o => o.IsDecimalSeparatorPressed, false);

        /// <summary>
        /// <see cref="DependencyProperty"/> описывающий свойство <see cref="IsDecimalSeparatorPressed"/>.
        /// </summary>
        public static readonly DependencyProperty IsDecimalSeparatorPressedProperty = IsDecimalSeparatorPressedPropertyKey.DependencyProperty;

        /// <summary>
        /// Here it marks that digits go to minutes rather than hours; it toggles on each separator
        /// press.
        /// </summary>
        public sealed override bool IsDecimalSeparatorPressed
        {
            get { return (bool) GetValue(IsDecimalSeparatorPressedProperty); }
            protected set { SetValue(IsDecimalSeparatorPressedPropertyKey, value); }
        }

        #endregion

        #region DefaultValue property
        /// <summary>
        /// Описывает устанавливаемое по умочанию врямя <see cref="DependencyProperty"/>.
        /// </summary>
        public static readonly DependencyProperty DefaultValueProperty =
            DependencyPropertyHelper<TimeSpanValueInputModel>.Register(o => o.DefaultValue, TimeSpan.Zero, DefaultValueChanged_UpdateCache);

        /// <summary>
        /// Shown as the value while IsReset is true, and added to the first denomination press
        /// after a reset.
        /// </summary>
        public TimeSpan DefaultValue
        {
            get { return (TimeSpan) GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        private static void DefaultValueChanged_UpdateCache(TimeSpanValueInputModel self, DpChangedEventArgs<TimeSpan> e)
        {
            self.DefaultValuePropertyChanged();
        }
        #endregion

        #region TimeSpanValue property

        /// <summary>
        /// Ключ <see cref="DependencyProperty"/> описывающий доступное для записи свойство <see cref="TimeSpanValue"/>.
        /// </summary>
        private static readonly DependencyPropertyKey TimeSpanValuePropertyKey =
             DependencyPropertyHelper<TimeSpanValueInputModel>.RegisterReadOnly(o => o.TimeSpanValue, TimeSpan.Zero, TimeSpanValueChanged_UpdateCache);

        /// <summary>
        /// <see cref="DependencyProperty"/> описывающий свойство <see cref="TimeSpanValue"/>.
        /// </summary>
        public static readonly DependencyProperty TimeSpanValueProperty = TimeSpanValuePropertyKey.DependencyProperty;

        /// <summary>
        /// Set only from GetInterval, DefaultValue or Reset, and each change passes through
        /// TimeSpanValuePropertyChanged.
        /// </summary>
        public TimeSpan TimeSpanValue
        {
            get { return (TimeSpan)GetValue(TimeSpanValueProperty); }
            private set { SetValue(TimeSpanValuePropertyKey, value); }
        }

        private static void TimeSpanValueChanged_UpdateCache(TimeSpanValueInputModel self, DpChangedEventArgs<TimeSpan> e)
        {
            self.TimeSpanValuePropertyChanged();
        }
        #endregion

        #region IsReset property

        /// <summary>
        /// Ключ <see cref="DependencyProperty"/> описывающий доступное для записи свойство <see cref="IsReset"/>.
        /// </summary>
        private static readonly DependencyPropertyKey IsResetPropertyKey =
             DependencyPropertyHelper<TimeSpanValueInputModel>.RegisterReadOnly(o => o.IsReset, true);

        /// <summary>
        /// <see cref="DependencyProperty"/> описывающий свойство <see cref="IsReset"/>.
        /// </summary>
        public static readonly DependencyProperty IsResetProperty = IsResetPropertyKey.DependencyProperty;

        /// <summary>
        /// True from construction and after Reset until a key is pressed; while it is true, the
        /// value follows DefaultValue.
        /// </summary>
        public bool IsReset
        {
            get { return (bool) GetValue(IsResetProperty); }
            private set { SetValue(IsResetPropertyKey, value); }
        }

        #endregion

        public TimeSpanValueInputModel()
        {
            // Starts as "00:00" from the zero TimeSpanValue.
            StringValue = ToString();
        }

        public override event EventHandler ValueChanged;
        public override event EventHandler PreviewValueChanged;

        /// <summary>
        /// Backspace is not supported, so this property and SeparatorSymbol throw instead of
        /// returning a value.
        /// </summary>
        public override bool BackspaceEnabled
        {
            get { throw new NotSupportedException(); }
        }

        public override bool BackspaceSupported
        {
            get { return false; }
        }

        public override bool DenominationsSupported
        {
            get { return true; }
        }

        public override string SeparatorSymbol
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Always reported as supported because the separator switches between hours and minutes;
        /// the value cannot be changed.
        /// </summary>
        public override bool DecimalSeparatorSupported
        {
            get { return true; }
            protected set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Clears IsReset, so a digit typed after Reset starts from the cleared buffers rather than
        /// from DefaultValue. The value is rebuilt only when the buffer accepts the digit; a
        /// refused digit leaves it unchanged.
        /// </summary>
        public override void ProcessDigitPressing(int digit)
        {
            if (digit < 0 || digit > 9)
                throw new ArgumentOutOfRangeException("digit", digit, "digit must be value between 0 and 9");

            IsReset = false;
            if (!IsDecimalSeparatorPressed)
            {
                if (hours.ProcessDigit(digit))
                {
                    TimeSpanValue = GetInterval();
                }
            }
            else
            {
                if (minutes.ProcessDigit(digit))
                {
                    TimeSpanValue = GetInterval();
                }
            }
        }

        /// <summary>
        /// Letters change no value; they only end the reset state.
        /// </summary>
        public override void ProcessLetterPressing(string letter)
        {
            IsReset = false;
        }

        public override void ProcessDecimalSeparatorPressing()
        {
            // The first action after a reset replaces DefaultValue with the buffer contents, which
            // are 00:00 after Reset, before entry switches.
            if (IsReset)
            {
                IsReset = false;
                TimeSpanValue = GetInterval();
            }

            IsDecimalSeparatorPressed = !IsDecimalSeparatorPressed;
        }

        public override void ProcessDenominationPressing(int nominal)
        {
            if (nominal < 1)
                throw new ArgumentOutOfRangeException("nominal", nominal, "Parameter value must be greater or equal than 1");

            // The nominal counts minutes; for example, 75 is 1:15.
            var timeSpan = TimeSpan.FromMinutes(nominal);

            if (IsReset)
            {
                IsReset = false;
                // Right after a reset the default is built upon: default 0:30 and nominal 10 give
                // 0:40.
                timeSpan += DefaultValue;
            }

            // A press that would take the value past 99:59 is ignored entirely.
            if (GetInterval() + timeSpan > new TimeSpan(99, 59, 0))
                return;
            
            // Adds the whole hours, then one more hour if the minutes overflow, then the minutes
            // modulo 60. Example, 1:50 plus nominal 75: hours become 1+1=2, and 50+15=65 exceeds
            // 59 so hours become 3. Minutes become (50+15)%60=5, giving 3:05.
            hours.Add((int)timeSpan.TotalHours);
            if (minutes.Value + timeSpan.Minutes > 59)
            {
                hours.Add(1);
            }
            minutes.Add(timeSpan.Minutes);

            TimeSpanValue = GetInterval();
        }

        public override void ProcessBackspacePressing()
        {
            throw new NotSupportedException();
        }

        public override void Reset()
        {
            // Returns to hours entry, clears both buffers and shows DefaultValue, and only then
            // marks the model as reset.
            IsDecimalSeparatorPressed = false;

            hours.Reset();
            minutes.Reset();

            TimeSpanValue = DefaultValue;
            IsReset = true;
        }

        private void TimeSpanValuePropertyChanged()
        {
            // StringValue is refreshed before the events so handlers read the new text, and
            // PreviewValueChanged is raised before ValueChanged.
            StringValue = ToString();

            var handler = PreviewValueChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);

            handler = ValueChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void DefaultValuePropertyChanged()
        {
            // A new default is shown only while nothing has been typed since the last reset.
            if (IsReset)
                TimeSpanValue = DefaultValue;
        }

        private TimeSpan GetInterval()
        {
            return new TimeSpan(hours.Value, minutes.Value, 0);
        }

        public override string ToString()
        {
            // Hours come from TotalHours, so values longer than a day do not wrap: 27 hours 5
            // minutes shows "27:05".
            return string.Format("{0:D2}:{1:D2}", (int)TimeSpanValue.TotalHours, TimeSpanValue.Minutes);
        }

        /// <summary>
        /// Hours as a plain integer built from typed digits; Add lets denomination presses raise it
        /// directly.
        /// </summary>
        private sealed class HoursBuffer
        {
            public int Value { get; private set; }

            public bool ProcessDigit(int digit)
            {
                // Accepts digits while the value is at most 9, so only two significant digits can
                // be typed. For example, 1 then 2 gives 12 and a third digit is refused, while 0,
                // 5, 3 gives 53 because the leading zero adds nothing.
                if (Value > 9)
                    return false;

                Value = Value * 10 + digit;

                return true;
            }

            public void Reset()
            {
                Value = 0;
            }

            public void Add(int hours)
            {
                Value += hours;
            }
        }

        /// <summary>
        /// Minutes held as tens and units slots, with a cursor that alternates between them.
        /// </summary>
        private sealed class MinutesBuffer
        {
            private readonly int[] buffer = new int[2];
            private int currentPosition;

            public int Value
            {
                get { return (buffer[0] * 10) + buffer[1]; }
            }

            public bool ProcessDigit(int digit)
            {
                // В первой позиции могут быть только числа от 0 до 5
                if (currentPosition == 0 && digit > 5)
                {
                    return false;
                }

                // Writes the slot and flips the cursor between 0 and 1 with XOR, so 4 then 7 gives
                // 47, and the next digit overwrites the tens slot again.
                buffer[currentPosition] = digit;
                currentPosition ^= 1;
                return true;
            }

            public void Reset()
            {
                buffer[0] = 0;
                buffer[1] = 0;
                currentPosition = 0;
            }

            /// <summary>
            /// Wraps at 60 and leaves the carry to the caller, without moving the cursor; 50 plus
            /// 15 stores 05.
            /// </summary>
            public void Add(int minutes)
            {
                if (minutes == 0)
                    return;

                var newMinutes = (Value + minutes)%60;
                buffer[0] = newMinutes / 10;
                buffer[1] = newMinutes % 10;
            }
        }
    }
}
