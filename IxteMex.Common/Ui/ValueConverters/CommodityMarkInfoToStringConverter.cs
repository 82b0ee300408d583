/*
 * Builds the display text that describes the commodity marks of an order item from two bound
 * values: a mark-info object and a decimal amount. A mark info that has both a fractional amount
 * and a container gets the fractional format. Otherwise an amount of exactly one shows the plain
 * has-mark text, and any other amount is shown in the amount format.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер объекта ICommodityMarkInfo в текстовую строку, отображающую информацию об описании товарной марки.
    /// </summary>
    internal sealed class CommodityMarkInfoToStringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A wrong element count throws instead of returning UnsetValue; a null array fails
            // already at the Length read.
            if (values.Length != 2)
            {
                throw new ArgumentException("Array must contain 2 elements", "values");
            }

            var commodityMarkInfo = (ICommodityMarkInfo) values[0];
            // Unboxing requires a boxed decimal exactly, so an int or a double in values[1] throws
            // InvalidCastException.
            var commodityMarkInfoAmount = (decimal) values[1];

            // The property pattern also fails for a null mark info, which then falls through to
            // the amount branches.
            if (commodityMarkInfo is { FractionalAmount: not null, Container: not null })
            {
                // The container amount is truncated to an int, so 2.9 is shown as 2.
                return string.Format(
                    CommonUILocalResources.CommodityMarkWithFractionalAmountFormat,
                    commodityMarkInfo.FractionalAmount.ToString(),
                    ((int)commodityMarkInfo.Container.Amount).ToString(CultureInfo.InvariantCulture));
            }
            // new decimal(10, 0, 0, false, 1) is 10 scaled by one decimal place, that is 1.0;
            // decimal equality ignores scale, so 1, 1.0 and 1.00 all match.
            if (commodityMarkInfoAmount == new decimal(10, 0, 0, false, 1))
            {
                return CommonUILocalResources.OrderItemHasCommodityMark;
            }

            // "0.###" keeps at most three fraction digits and drops trailing zeros: 2.50 gives
            // "2.5" and 0.3336 gives "0.334", using the binding culture's decimal separator.
            return string.Format(CommonUILocalResources.CommodityMarkWithAmountFormat, commodityMarkInfoAmount.ToString("0.###", culture));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
