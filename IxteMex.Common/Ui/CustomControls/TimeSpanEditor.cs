/*
 * Edits a TimeSpan value held in a dependency property and kept between TimeSpanMin and
 * TimeSpanMax, using the Hours and Minutes properties and arrow commands of BaseTimeEditor. The
 * four arrow commands step the value by one hour or five minutes through a clamp. Each change of
 * TimeSpan pushes its total hours and minutes into Hours and Minutes and raises TimeSpanChanged.
 * Changes of Hours or Minutes rebuild TimeSpan in turn. The footer text is bound to TimeSpan
 * through a converter.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using IxteMex.Common.Ui.ValueConverters;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// Time editor with ValueType System.TimeSpan 
    /// </summary>
    public sealed class TimeSpanEditor : BaseTimeEditor
    {
        public static readonly DependencyProperty TimeSpanProperty =
            DependencyProperty.Register("TimeSpan", typeof(TimeSpan), typeof(TimeSpanEditor),
                new UIPropertyMetadata(TimeSpan.Zero, TimeSpanPropertyChanged));

        public static readonly DependencyProperty TimeSpanMinProperty =
             DependencyProperty.Register("TimeSpanMin", typeof(TimeSpan), typeof(TimeSpanEditor),
                new UIPropertyMetadata(TimeSpan.Zero, TimeSpanMinMaxPropertyChanged));

        /// <summary>
        /// The bounds default to Zero and MaxValue, so by default the clamp only stops values below
        /// zero.
        /// </summary>
        public static readonly DependencyProperty TimeSpanMaxProperty =
             DependencyProperty.Register("TimeSpanMax", typeof(TimeSpan), typeof(TimeSpanEditor),
                new UIPropertyMetadata(TimeSpan.MaxValue, TimeSpanMinMaxPropertyChanged));

        public TimeSpan TimeSpan
        {
            get { return (TimeSpan)GetValue(TimeSpanProperty); }
            set { SetValue(TimeSpanProperty, value); }
        }

        public TimeSpan TimeSpanMin
        {
            get { return (TimeSpan)GetValue(TimeSpanMinProperty); }
            set { SetValue(TimeSpanMinProperty, value); }
        }

        public TimeSpan TimeSpanMax
        {
            get { return (TimeSpan)GetValue(TimeSpanMaxProperty); }
            set { SetValue(TimeSpanMaxProperty, value); }
        }

        public EventHandler TimeSpanChanged;

        /// <summary>
        /// Class-level bindings make every instance handle the four arrow commands, and each
        /// handler receives the editor as sender.
        /// </summary>
        static TimeSpanEditor()
        {
            CommandManager.RegisterClassCommandBinding(typeof(TimeSpanEditor),
                new CommandBinding(HourUpArrowPressedCommand, HourUpArrowPressedCommandExecuted));
            CommandManager.RegisterClassCommandBinding(typeof(TimeSpanEditor),
                new CommandBinding(HourDownArrowPressedCommand, HourDownArrowPressedCommandExecuted));

            CommandManager.RegisterClassCommandBinding(typeof(TimeSpanEditor),
                new CommandBinding(MinuteUpArrowPressedCommand, MinuteUpArrowPressedCommandExecuted));
            CommandManager.RegisterClassCommandBinding(typeof(TimeSpanEditor),
                new CommandBinding(MinuteDownArrowPressedCommand, MinuteDownArrowPressedCommandExecuted));
        }

        public TimeSpanEditor()
        {
            // The converter recomputes the footer text from TimeSpan whenever TimeSpan changes.
            Binding footerTextBinding = new Binding("TimeSpan")
                {
                    Source = this,
                    Converter = new TimeSpanToDayStringConverter()
                };
            BindingOperations.SetBinding(this, FooterTextProperty, footerTextBinding);
        }

        #region StaticMembers
        /// <summary>
        /// Minute steps are 5 minutes and pass through the clamp: from 0:03 with the default
        /// minimum, down gives -0:02, which becomes zero.
        /// </summary>
        private static void MinuteDownArrowPressedCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            var editor = (TimeSpanEditor)sender;
            editor.AssignTimeSpanWithCheck(editor.TimeSpan.Add(TimeSpan.FromMinutes(-5)));
        }

        private static void MinuteUpArrowPressedCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            var editor = (TimeSpanEditor)sender;
            editor.AssignTimeSpanWithCheck(editor.TimeSpan.Add(TimeSpan.FromMinutes(5)));

        }

        private static void HourDownArrowPressedCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            var editor = (TimeSpanEditor)sender;
            editor.AssignTimeSpanWithCheck(editor.TimeSpan.Add(TimeSpan.FromHours(-1)));

        }

        private static void HourUpArrowPressedCommandExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            var editor = (TimeSpanEditor)sender;
            editor.AssignTimeSpanWithCheck(editor.TimeSpan.Add(TimeSpan.FromHours(1)));
        }

        private static void TimeSpanPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var value = (TimeSpanEditor)d;
            // TotalHours truncated toward zero includes the days, so 1 day 2 h 30 min gives Hours
            // 26 and Minutes 30.
            value.Hours = (int)value.TimeSpan.TotalHours;
            value.Minutes = value.TimeSpan.Minutes;

            if (value != null && value.TimeSpanChanged != null)
            {
                value.TimeSpanChanged(value, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Changing either bound re-clamps the current value at once.
        /// </summary>
        private static void TimeSpanMinMaxPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var value = (TimeSpanEditor)d;
            value.AssignTimeSpanWithCheck(value.TimeSpan);
        }
        #endregion StaticMembers

        protected override void OnMinutesChanged()
        {
            base.OnMinutesChanged();
            // Keeps days, hours, seconds and milliseconds and replaces only the minutes. This
            // assignment does not go through AssignTimeSpanWithCheck, so it is not clamped, and it
            // runs TimeSpanPropertyChanged again.
            TimeSpan = new TimeSpan(TimeSpan.Days, TimeSpan.Hours, Minutes, TimeSpan.Seconds,
                                    TimeSpan.Milliseconds);
        }

        protected override void OnHoursChanged()
        {
            base.OnHoursChanged();
            // Days are set to zero because Hours already carries the total hours; the constructor
            // normalizes, so Hours 26 with 30 minutes gives 1 day 2 h 30 min.
            TimeSpan = new TimeSpan(0, Hours, TimeSpan.Minutes, TimeSpan.Seconds,
                                    TimeSpan.Milliseconds);
        }

        /// <summary>
        /// The maximum is checked first, so if TimeSpanMin exceeds TimeSpanMax, a value above the
        /// maximum takes the maximum. Example: with bounds 0 to 8 h, 8 h 05 becomes 8 h.
        /// </summary>
        private void AssignTimeSpanWithCheck(TimeSpan value)
        {
            TimeSpan =
                value > TimeSpanMax
                    ? TimeSpanMax
                    : (value < TimeSpanMin ? TimeSpanMin : value);
        }
    }
}
