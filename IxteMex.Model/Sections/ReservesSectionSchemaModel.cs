/*
 * Keeps a selected day and a lower bound for it as WPF dependency properties. Setting Date coerces
 * it up to MinDate. The change callback then narrows ReservesList to that day and recomputes
 * whether stepping back a day is allowed. Changing MinDate re-runs that coercion on the current
 * Date before refreshing the flag.
 */
using System;
using System.Windows;
using Brarovo.Common;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.Sections
{
    sealed class ReservesSectionSchemaModel : SectionSchemaModel, IReservesSectionSchemaModel
    {
        private DateTime minDate = DateTime.MinValue;


        public ReservesSectionSchemaModel(IGroup group, IReservesInTimeWindowModelBase reserves)
            : base(group, reserves)
        {
        }

        public DateTime MinDate
        {
            get { return minDate; }
            set
            {
                if (minDate == value)
                    return;
                minDate = value;
                // Re-applies DatePropertyCoerceValue, so a current Date that now falls below the
                // new bound is lifted to it.
                CoerceValue(DateProperty);
                UpdateNavigationAvailabilityFlag();
            }
        }

        private void UpdateNavigationAvailabilityFlag()
        {
            // Depends on today's date, not on MinDate: with Date at midnight two days ahead, the
            // previous day is after today, so this is true; with Date tomorrow, it is false.
            CanNavigateToPreviousDay = (Date.AddDays(-1) > DateTime.Now.Date);
        }

        public bool CanNavigateToPreviousDay
        {
            get { return (bool)GetValue(CanNavigateToPreviousDayProperty); }
            private set { SetValue(CanNavigateToPreviousDayPropertyKey, value); }
        }

        private static readonly DependencyPropertyKey CanNavigateToPreviousDayPropertyKey
            = DependencyPropertyHelper<ReservesSectionSchemaModel>.RegisterReadOnly(o => o.CanNavigateToPreviousDay, true);
        public static readonly DependencyProperty CanNavigateToPreviousDayProperty
            = CanNavigateToPreviousDayPropertyKey.DependencyProperty;

        private static object DatePropertyCoerceValue(DependencyObject o, object value)
        {
            var model = (ReservesSectionSchemaModel) o;
            var date = (DateTime) value;

            // Compares calendar days only, so a time earlier on MinDate's own day is kept, while
            // any earlier day returns MinDate itself, time included.
            return (date.Date < model.MinDate.Date) ? model.MinDate : date;
        }

        public DateTime Date
        {
            get { return (DateTime)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        public static readonly DependencyProperty DateProperty
            = DependencyPropertyHelper<ReservesSectionSchemaModel>.Register(
                                    o => o.Date, 
                                    DateTime.MinValue,
                                    DateChanged_UpdateCache, 
                                    DatePropertyCoerceValue);

        private void DatePropertyChanged(DpChangedEventArgs<DateTime> args)
        {
            DateTime startDate = args.NewValue.Date;
            // End starts from the next day's midnight and is passed through NudgeDown, so the
            // interval is tied to the selected day.
            var endDate = startDate.AddDays(1).NudgeDown();
            ReservesList.SetInterval(startDate, endDate);

            UpdateNavigationAvailabilityFlag();
            
        }

        private static void DateChanged_UpdateCache(ReservesSectionSchemaModel self, DpChangedEventArgs<DateTime> e)
        {
            self.DatePropertyChanged(e);
        }
    }
}
