/*
 * Runs a date-and-time editing popup over a model that carries a current value and its allowed
 * bounds. The constructor subscribes handlers to the shared Events hub, and each button event then
 * changes the model or closes the popup. Day steps and date picks write back into the model's
 * Date. Only OK (after validation succeeds) and the additional button close the popup, each with a
 * result built by a delegate supplied by the caller.
 */
using System;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using System.Windows;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Controllers
{
    internal sealed class DateTimeEditController<T, TResult>: PopupController
        where T: class, IDateTimeEditModel
        where TResult : DateTimeEditDialogResult
    {
        public DateTimeEditController(T dateTime, IPopup control, Func<T, TResult> getSuccessResult, Func<TResult> getAdditionalResult) : base(control)
        {
            this.dateTime = dateTime;
            this.getSuccessResult = getSuccessResult;
            this.getAdditionalResult = getAdditionalResult;
            Events.DateTimeDialogOk += Events_DateTimeDialogOk;
            Events.DateTimeChangeDate += Events_DateTimeChangeDate;
            Events.DateTimePreviousDay += Events_DateTimePreviousDay;
            Events.DateTimeNextDay += Events_DateTimeNextDay;
            Events.DateTimeDialogAdditionalButtonClick += Events_DateTimeDialogAdditionalButtonClick;
        }

        /// <summary>
        /// The picker is given date-only values, so only the day is chosen. The existing time of
        /// day is added back, and the result goes through ToRange with the model's bounds. For
        /// example, a value at 14:30 with a new day picked becomes that day at 14:30.
        /// </summary>
        private void Events_DateTimeChangeDate(Object sender, RoutedEventArgs e)
        {
            var date = ViewManager.ShowDatePopup(dateTime.Date.Date, dateTime.MinDate.Date, dateTime.MaxDate.Date);
            // A null result means the date picker was dismissed, so the model is left unchanged.
            if (date == null)
                return;

            dateTime.Date = date.Value.Date.Add(dateTime.Date.TimeOfDay).ToRange(dateTime.MinDate, dateTime.MaxDate);
        }

        private void Events_DateTimeDialogOk(Object sender, RoutedEventArgs e)
        {
            var validationResult = dateTime.Validate();
            // The popup stays open on a failed validation, so the user can correct the value after
            // reading the message.
            if (validationResult.Success)
                ClosePopup(getSuccessResult(dateTime));
            else
                MessageBox.ShowOk(validationResult.Message, validationResult.Title);
        }

        private void Events_DateTimeNextDay(Object sender, RoutedEventArgs e)
        {
            // Keeps the time of day and moves by whole days. Unlike a picked date, the result is
            // not passed through ToRange.
            dateTime.Date = dateTime.Date.AddDays(1);
        }

        private void Events_DateTimePreviousDay(Object sender, RoutedEventArgs e)
        {
            dateTime.Date = dateTime.Date.AddDays(-1);
        }

        private void Events_DateTimeDialogAdditionalButtonClick(Object sender, RoutedEventArgs e)
        {
            // Closes without validating the model.
            ClosePopup(getAdditionalResult());
        }

        private readonly T dateTime;
        private readonly Func<T, TResult> getSuccessResult;
        private readonly Func<TResult> getAdditionalResult;
    }
}
