/*
 * Formats a reservation's date and time for display, choosing a localized format by reservation
 * kind and by how the date compares with today. The bound value must be a DateTime and the
 * parameter a ReserveType; otherwise UnsetValue is returned. The chosen format string is applied
 * with string.Format to the full DateTime.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Reserves;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(DateTime), typeof(String))]
    internal sealed class DateTimeOfReserveToTimeOrTimeAndDateDescriptionConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime))
                return DependencyProperty.UnsetValue;

            if (!(parameter is ReserveType))
                return DependencyProperty.UnsetValue;

            var reserveType = (ReserveType) parameter;
            var dateTime = (DateTime) value;

            var date = dateTime.Date;
            var dateNow = DateTime.Now.Date;

            string format;
            // Comparison is by calendar date against the local clock. Any later date, not only the
            // next day, picks a TomorrowAt format, and any earlier date picks a YesterdayAt
            // format. Every ReserveType other than Reserve gets the Banquet texts.
            if (date > dateNow)
                format = reserveType == ReserveType.Reserve
                    ? TableViewsLocalResources.ReserveTomorrowAt
                    : TableViewsLocalResources.BanquetTomorrowAt;
            else if (date < dateNow)
                format = reserveType == ReserveType.Reserve
                    ? TableViewsLocalResources.ReserveYesterdayAt
                    : TableViewsLocalResources.BanquetYesterdayAt;
            else
                format = reserveType == ReserveType.Reserve
                    ? TableViewsLocalResources.ReserveAt
                    : TableViewsLocalResources.BanquetAt;

            return string.Format(format, dateTime);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
