/*
 * Holds a time span being edited, together with its lower and upper bounds, a reset flag that
 * cannot be changed after construction, and a title. Validation is delegated to a function
 * supplied by the creator. When no function is supplied, Validate returns a result built from an
 * empty string and null.
 */
using System;
using System.Windows;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Model.TimeManagement
{
    internal sealed class TimeEditModel : DisposableModelBase<TimeEditModel>, ITimeSpanEditModel
    {
        /// <summary>
        /// May be null. Validate checks for null before calling it.
        /// </summary>
        private readonly Func<ITimeSpanEditModel, ValidationResult> validator;

        /// <summary>
        /// These defaults, zero for Time and TimeMin and TimeSpan.MaxValue for TimeMax, are
        /// overwritten by the constructor, which assigns all three.
        /// </summary>
        public static readonly DependencyProperty TimeProperty = Register<TimeSpan>(o => o.Time, TimeSpan.Zero);
        public static readonly DependencyProperty TimeMinProperty = Register<TimeSpan>(o => o.TimeMin, TimeSpan.Zero);
        public static readonly DependencyProperty TimeMaxProperty = Register<TimeSpan>(o => o.TimeMax, TimeSpan.MaxValue);

        private static readonly DependencyPropertyKey ResetOptionPropertyKey =
            RegisterReadOnly<bool>(o => o.ResetOption);

        public static readonly DependencyProperty ResetOptionProperty =
            ResetOptionPropertyKey.DependencyProperty;

        /// <summary>
        /// The constructor does not check the values. Time outside the TimeMin to TimeMax range, or
        /// TimeMin greater than TimeMax, is stored as given, and any check is left to the
        /// validator.
        /// </summary>
        public TimeEditModel(TimeSpan time, TimeSpan timeMin, TimeSpan timeMax, bool resetOption,
                                Func<ITimeSpanEditModel, ValidationResult> validator, string title)
        {
            Time = time;
            TimeMax = timeMax;
            TimeMin = timeMin;
            ResetOption = resetOption;
            this.validator = validator;
            Title = title;
        }

        public string Title { get; set; }

        public ValidationResult Validate()
        {
            // The validator receives this model, so it can read the current Time and bounds at the
            // moment of the call rather than the values from construction.
            return validator != null ? validator(this) : new ValidationResult("", null);
        }

        #region ITimeSpanEditModel

        public TimeSpan Time {
            get { return (TimeSpan) GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }

        public TimeSpan TimeMin
        {
            get { return (TimeSpan)GetValue(TimeMinProperty); }
            set { SetValue(TimeMinProperty, value); }
        }

        public TimeSpan TimeMax {
            get { return (TimeSpan) GetValue(TimeMaxProperty); }
            set { SetValue(TimeMaxProperty, value); }
        }

        /// <summary>
        /// Writable only through the private key, and set only in the constructor, so the value
        /// stays fixed for the model's lifetime.
        /// </summary>
        public bool ResetOption {
            get { return (bool) GetValue(ResetOptionProperty); }
            private set { SetValue(ResetOptionPropertyKey, value); }
        }
        #endregion
    }
}
