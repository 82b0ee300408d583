/*
 * Picks the marked or unmarked commodity icon from application resources by comparing a count of
 * marks in values[0] with the required amount in values[1].
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    public sealed class CommodityMarkStatusIconConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2)
            {
                return GetResourceData("CommodityNoMarkIcon");
            }

            // Anything other than a boxed int, including UnsetValue, counts as 0 marks.
            var entityCommodityMarkCount = values[0] as int? ?? 0;
            // A decimal amount is truncated by the int cast below, so an amount of 2.7 needs only
            // 2 marks; with an amount of 0 the marked icon shows even when the count is 0.
            var commodityMarkInfoAmount = values[1] is decimal
                ? (decimal) values[1]
                : values[1] is int
                    ? (int) values[1]
                    : 0;

            return GetResourceData((entityCommodityMarkCount >= (int) commodityMarkInfoAmount) ? "CommodityMarkIcon" : "CommodityNoMarkIcon");
        }

        private static object GetResourceData(string resourceName)
        {
            try
            {
                var app = Application.Current;

                // Only Application.Current resources are searched; no application, a missing key
                // or any exception thrown during the lookup yields null.
                if (app?.Resources.Contains(resourceName) == true)
                {
                    return app.Resources[resourceName];
                }
            }
            catch
            {
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
