/*
 * Builds the caption for a reservation's time. It picks one of six localized format strings by
 * reservation kind and by whether the reservation's date lies after, before or on today's local
 * date. The value must be a DateTime and the parameter a ReserveType, otherwise the binding gets
 * UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Localization.Resources;
using R = IxteMex.Localization.Resources.TableViewsLocalResources;

namespace IxteMex.Common.Ui.ValueConverters
{
    [UsedImplicitly]
    [ValueConversion(typeof(DateTime), typeof(String))]
    internal sealed class DateTimeOfReserveToTimeOrTimeAndDateDescriptionConverter : IValueConverter
    {
        #region IValueConverter Members

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (!(value is DateTime))
                return DependencyProperty.UnsetValue;

            if (!(parameter is ReserveType))
                return DependencyProperty.UnsetValue;

            var reserveType = (ReserveType)parameter;

            var nextReserveTime = (DateTime)value;
            var nextReserveDate = nextReserveTime.Date;
            var currentDate = DateTime.Now.Date;
            var formattingString = default(String);

            // Only dates are compared, so 23:59 today counts as today. Any later date takes the
            // tomorrow string and any earlier date the yesterday string, so a reservation three
            // days ahead is still worded as tomorrow.
            if (nextReserveDate > currentDate)
            {
                // Every ReserveType other than Reserve falls to the banquet wording, here and in
                // both branches below.
                formattingString = reserveType == ReserveType.Reserve ?
                    R.ReserveTomorrowAt : R.BanquetTomorrowAt;
            }
            else if (nextReserveDate < currentDate)
            {
                formattingString = reserveType == ReserveType.Reserve ?
                    R.ReserveYesterdayAt : R.BanquetYesterdayAt;
            }
            else
            {
                formattingString = reserveType == ReserveType.Reserve ?
                    R.ReserveAt : R.BanquetAt;
            }

            // The chosen resource string gets the full DateTime as argument 0, so any format
            // specifier inside it decides which time parts appear.
            return String.Format(formattingString, nextReserveTime);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
