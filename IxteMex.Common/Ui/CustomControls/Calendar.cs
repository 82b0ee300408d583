using System;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// Month calendar of the date views: it shows the month of the selected date and keeps the
    /// today marker on the current day when the view is opened again after midnight.
    /// </summary>
    public class Calendar : System.Windows.Controls.Calendar
    {
        private DateTime today = DateTime.Today;

        /// <summary>
        /// Shows the month of the selected date, or of today when no date is selected.
        /// </summary>
        public void ScrollToSelectedDate()
        {
            DisplayDate = SelectedDate ?? DateTime.Today;
        }

        /// <summary>
        /// The day buttons learn which day is today only when the month is drawn again; when the
        /// date has changed since, the marker is redrawn.
        /// </summary>
        public void EnsureTodayIsCorrect()
        {
            if (today == DateTime.Today || !IsTodayHighlighted)
            {
                return;
            }

            today = DateTime.Today;
            IsTodayHighlighted = false;
            IsTodayHighlighted = true;
        }
    }
}
