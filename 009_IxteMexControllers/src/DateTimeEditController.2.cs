/*
 * Drives a popup for editing a date and time by subscribing to shared framework events and
 * handling each one against the edit model. Day changes write a new Date back to the model. OK
 * validates the model before closing with its result. The additional button closes at once.
 */
using System.Windows;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер окна выбора даты/времени 
    /// </summary>
    internal sealed class DateTimeEditController : PopupController
    {
        /// <summary>
        /// Model that every handler reads and writes; the popup shows its Date, MinDate and
        /// MaxDate.
        /// </summary>
        private readonly IDateTimeEditModel dateTime;


        public DateTimeEditController(IDateTimeEditModel dateTime, IPopup control)
            : base(control)
        {
            this.dateTime = dateTime;
            // These are static framework events, so the handlers run on any raise of them while
            // subscribed.
            Common.MVCFramework.Events.DateTimeDialogOk += Events_DateTimeDialogOk;
            Common.MVCFramework.Events.DateTimeChangeDate += Events_DateTimeChangeDate;
            Common.MVCFramework.Events.DateTimePreviousDay += Events_DateTimePreviousDay;
            Common.MVCFramework.Events.DateTimeNextDay += Events_DateTimeNextDay;
            Common.MVCFramework.Events.DateTimeDialogAdditionalButtonClick += Events_DateTimeDialogAdditionalButtonClick;
        }

        private void Events_DateTimeChangeDate(object sender, RoutedEventArgs e)
        {
            // The picker gets date parts only. A null result means nothing was chosen, and the
            // model stays unchanged.
            var selectedDate = ViewManager.ShowDatePopup(dateTime.Date.Date, dateTime.MinDate.Date, dateTime.MaxDate.Date);
            if (!selectedDate.HasValue)
                return;

            // Keeps the current time of day: picked day at midnight plus 14:30 gives the picked
            // day at 14:30, then ToRange applies MinDate and MaxDate.
            dateTime.Date = selectedDate.Value.Date.Add(dateTime.Date.TimeOfDay).ToRange(dateTime.MinDate, dateTime.MaxDate);
        }

        private void Events_DateTimeDialogOk(object sender, RoutedEventArgs e)
        {
            var validationResult = dateTime.Validate();
            // On failure the popup stays open and only the validation message is shown.
            if (validationResult.Success)
            {
                ClosePopup(new DateTimeEditDialogResult(dateTime.Result));
            }
            else
            {
                MessageBox.ShowOk(validationResult.Message, validationResult.Title);
            }
        }

        private void Events_DateTimeNextDay(object sender, RoutedEventArgs e)
        {
            // AddDays keeps the time of day.
            dateTime.Date = dateTime.Date.AddDays(1);
        }

        private void Events_DateTimePreviousDay(object sender, RoutedEventArgs e)
        {
            dateTime.Date = dateTime.Date.AddDays(-1);
        }

        private void Events_DateTimeDialogAdditionalButtonClick(object sender, RoutedEventArgs e)
        {
            // Closes without validation and returns the Additional result instead of the model's
            // value.
            ClosePopup(DateTimeEditDialogResult.Additional);
        }
    }
}
