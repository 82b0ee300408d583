using System;
using System.Windows;
using System.Windows.Input;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// Time editor with ValueType System.DateTime: Hours and Minutes edit the time of DateTime,
    /// its date stays as it is.
    /// </summary>
    public sealed class DateTimeEditor : BaseTimeEditor
    {
        public static readonly DependencyProperty DateTimeProperty =
            DependencyProperty.Register("DateTime", typeof(DateTime), typeof(DateTimeEditor),
                new FrameworkPropertyMetadata(default(DateTime),
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, DateTimePropertyChanged));

        static DateTimeEditor()
        {
            RegisterStep(HourUpArrowPressedCommand, TimeSpan.FromHours(HourStep));
            RegisterStep(HourDownArrowPressedCommand, TimeSpan.FromHours(-HourStep));
            RegisterStep(MinuteUpArrowPressedCommand, TimeSpan.FromMinutes(MinuteStep));
            RegisterStep(MinuteDownArrowPressedCommand, TimeSpan.FromMinutes(-MinuteStep));
        }

        public DateTime DateTime
        {
            get { return (DateTime) GetValue(DateTimeProperty); }
            set { SetValue(DateTimeProperty, value); }
        }

        /// <summary>
        /// An arrow moves the time by its step within the same day: 23:00 plus an hour gives 00:00
        /// of that date.
        /// </summary>
        private static void RegisterStep(RoutedCommand command, TimeSpan step)
        {
            CommandManager.RegisterClassCommandBinding(typeof(DateTimeEditor),
                new CommandBinding(command, (sender, args) =>
                {
                    var editor = (DateTimeEditor) sender;
                    var time = editor.DateTime.TimeOfDay.Add(step);
                    time = TimeSpan.FromTicks((time.Ticks % TimeSpan.TicksPerDay + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay);
                    editor.DateTime = editor.DateTime.Date + time;
                }));
        }

        private static void DateTimePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (DateTimeEditor) d;
            editor.Hours = editor.DateTime.Hour;
            editor.Minutes = editor.DateTime.Minute;
        }

        protected override void OnHoursChanged()
        {
            base.OnHoursChanged();
            DateTime = DateTime.Date + new TimeSpan(Hours, DateTime.Minute, 0);
        }

        protected override void OnMinutesChanged()
        {
            base.OnMinutesChanged();
            DateTime = DateTime.Date + new TimeSpan(DateTime.Hour, Minutes, 0);
        }
    }
}
