/*
 * Turns an item's ordered quantity and returned quantity, plus an optional boolean third binding,
 * into a localized return label for a multi-binding. A full return gives the returned text and a
 * partial return gives the partly-returned text, while no return or a false third flag gives null
 * so nothing is shown.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Состояние возврата блюда.
    /// </summary>
    [ValueConversion(typeof(decimal), typeof(string))]
    internal sealed class ReturnedItemsToReturnStateConverter : IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            decimal itemCount;
            decimal returnedCount;

            // Only two or three bound values are accepted; any other count yields UnsetValue, as
            // does a first or second value that is not a decimal.
            if ((values == null) || (values.Length < 2) || (values.Length > 3))
                return DependencyProperty.UnsetValue;

            if ((values[0] is decimal))
                itemCount = (decimal) values[0];
            else
                return DependencyProperty.UnsetValue;

            if ((values[1] is decimal))
                returnedCount = (decimal) values[1];
            else
                return DependencyProperty.UnsetValue;

            // A bound third value must be a bool; false hides the label by returning null before
            // the counts are compared.
            if (values.Length == 3)
            {
                if (values[2] is bool)
                {
                    var isCheckMode = (bool) values[2];

                    if (! isCheckMode)
                        return null;
                }
                else
                    return DependencyProperty.UnsetValue;
            }

            // A returned count at or above the item count, e.g. 2 of 2 or 3 of 2, counts as fully
            // returned; 0 of 2 gives null and 1 of 2 gives the partly-returned text.
            if (itemCount <= returnedCount)
                return BrdLocalResources.Returned;

            if (returnedCount == 0m)
                return null;

            return BrdLocalResources.PartlyReturned;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
