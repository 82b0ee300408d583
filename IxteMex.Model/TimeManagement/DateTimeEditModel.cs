namespace IxteMex.Model.TimeManagement
{
    using System;
    using System.Windows;
    using IxteMex.Common.MessageBox;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
    using IxteMex.Localization.Resources;

    /// <summary>
    /// Date and time picked between MinDate and MaxDate; the date popup clamps into that range,
    /// day steps do not, so Validate rejects a date outside it.
    /// </summary>
    internal class DateTimeEditModel : DisposableModelBase<DateTimeEditModel>, IDateTimeEditModel
    {
        private readonly string errorMessage;

        /// <summary>
        /// Every change, the first one from the constructor included, goes through OnDateChanged.
        /// </summary>
        public static readonly DependencyProperty DateProperty =
            Register(o => o.Date, (o, e) => o.OnDateChanged());

        private static readonly DependencyPropertyKey CanNavigateToPreviousDayPropertyKey =
            RegisterReadOnly(o => o.CanNavigateToPreviousDay);

        public static readonly DependencyProperty CanNavigateToPreviousDayProperty =
            CanNavigateToPreviousDayPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanNavigateToNextDayPropertyKey =
            RegisterReadOnly(o => o.CanNavigateToNextDay);

        public static readonly DependencyProperty CanNavigateToNextDayProperty =
            CanNavigateToNextDayPropertyKey.DependencyProperty;

        public DateTimeEditModel(DateTime date, DateTime minDate)
            : this(date, null, minDate, DateTime.MaxValue, null, null, null)
        {
        }

        public DateTimeEditModel(DateTime date, string additionalButtonCaption, DateTime minDate)
            : this(date, additionalButtonCaption, minDate, DateTime.MaxValue, null, null, null)
        {
        }

        /// <param name="errorMessage">Shown when the date is out of range; without it the failure has no message.</param>
        public DateTimeEditModel(DateTime date, DateTime minDate, string errorMessage)
            : this(date, null, minDate, DateTime.MaxValue, errorMessage, null, null)
        {
        }

        public DateTimeEditModel(DateTime date, DateTime minDate, DateTime maxDate, string okBtnText, string cancelBtnText)
            : this(date, null, minDate, maxDate, null, okBtnText, cancelBtnText)
        {
        }

        private DateTimeEditModel(DateTime date, string additionalButtonCaption, DateTime minDate, DateTime maxDate,
            string errorMessage, string okBtnText, string cancelBtnText)
        {
            AdditionalButtonCaption = additionalButtonCaption;
            MinDate = minDate;
            MaxDate = maxDate;
            this.errorMessage = errorMessage;
            OkButtonText = okBtnText ?? CommonUILocalResources.OK;
            CancelButtonText = cancelBtnText ?? CommonUILocalResources.CANCEL;
            Date = date;
        }

        public string Title { get; set; }

        public string AdditionalButtonCaption { get; }

        public string OkButtonText { get; }

        public string CancelButtonText { get; }

        public DateTime MinDate { get; protected set; }

        public DateTime MaxDate { get; }

        public DateTime Date
        {
            get => (DateTime)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        public bool CanNavigateToPreviousDay
        {
            get => (bool)GetValue(CanNavigateToPreviousDayProperty);
            private set => SetValue(CanNavigateToPreviousDayPropertyKey, value);
        }

        public bool CanNavigateToNextDay
        {
            get => (bool)GetValue(CanNavigateToNextDayProperty);
            private set => SetValue(CanNavigateToNextDayPropertyKey, value);
        }

        public virtual DateTime Result => Date;

        /// <summary>
        /// Valid when the date to check lies within MinDate..MaxDate, both included.
        /// </summary>
        public ValidationResult Validate()
        {
            var date = GetDateForValidation();
            return date < MinDate || date > MaxDate
                ? new ValidationResult(errorMessage, null, success: false)
                : ValidationResult.ValidResult;
        }

        protected virtual DateTime GetDateForValidation() => Date;

        /// <summary>
        /// A day step is offered while the range still holds part of that day.
        /// </summary>
        protected virtual void OnDateChanged()
        {
            CanNavigateToPreviousDay = Date.Date > MinDate.Date;
            CanNavigateToNextDay = Date.Date < MaxDate.Date;
        }
    }
}
