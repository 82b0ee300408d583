using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Представляет конвертер, который конвертирует тип "Дата-Время" в строку.
    /// <para/>
    /// Строка содержит:
    /// <para/>
    /// если аргументы в указанный день - показать только время,
    /// <para/>
    /// если аргументы разные дни - показать время со звёздочкой.
    /// </summary>
    internal abstract class IntervalTerminationInDayToStringConverter : IMultiValueConverter
    {
        protected abstract bool PutAsteriskBeforeDate { get; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both bindings are required: the first is the time to show and the second is the day
            // to compare it against. Any other count is treated as a binding mistake and throws.
            if(values.Length != 2)
                throw new ArgumentException();
            // Only the reference day is checked for UnsetValue, because a missing time is handled
            // below as "no date". Without this check, the cast to DateTime on the next line would
            // throw while the day binding is still unresolved.
            if (values[1] == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;

            var dateTime = values[0] as DateTime?;
            var thatDate = (DateTime)values[1];
            // A null or non-DateTime first value becomes the localized "no date" text instead of
            // throwing.
            if (!dateTime.HasValue)
                return AttendanceLocalResources.NoDate;
            if (dateTime.Value.Date == thatDate.Date)
                return dateTime.Value.ToString("HH:mm");

            // The asterisk marks a time on another day. For example, 23:30 on the day before shows
            // as "*23:30" or "23:30*", depending on the subclass.
            return dateTime.Value.ToString(PutAsteriskBeforeDate ? "*HH:mm" : "HH:mm*");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
