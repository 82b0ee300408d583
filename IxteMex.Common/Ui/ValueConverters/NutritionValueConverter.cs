/*
 * Computes a carbohydrate figure from three bound values: the carbohydrate amount, the product
 * weight and the measuring unit kind. If the count or any type is wrong, the converter returns
 * Binding.DoNothing, so the target keeps its current value.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    public class NutritionValueConverter:IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly three values are expected, in the order amount, weight, unit kind.
            if (values.Length != 3) {
                return Binding.DoNothing;
            }


            var carbohydratesAmount = values[0];
            if (!(carbohydratesAmount is decimal))
                return Binding.DoNothing;


            var productWeightObj = values[1];
            if (!(productWeightObj is decimal)) {
                return Binding.DoNothing;
            }
            var productWeight = (decimal)productWeightObj;

            var unitKindObj = values[2];
            if (!(unitKindObj is MeasuringUnitKind)) {
                return Binding.DoNothing;
            }
            var unitKind = (MeasuringUnitKind) unitKindObj;
            // Pieces ignore the weight, so an amount of 2.5 gives 25. Other units scale by the
            // weight, so an amount of 2.5 with a weight of 0.3 gives 7.5.
            return unitKind == MeasuringUnitKind.Piece
                       ? (decimal) carbohydratesAmount*10
                       : (decimal) carbohydratesAmount*productWeight*10;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
