/*
 * Returns true when the bound order item, either a product model or a compound model, has a
 * non-null Combo, and false otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.Ui.ValueConverters
{
    public class CookingItemModelComboToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // не используем паттерн-матчинг, так как результатом нужно false, а не null
            var productModel = value as IOrderItemProductModel;
            // The product model is checked first, and an object implementing both interfaces is
            // true if either view of it has a Combo.
            if (productModel?.Combo != null)
                return true;
            var compoundModel = value as IOrderItemCompoundModel;
            if (compoundModel?.Combo != null)
                return true;
            // Null and values of any other type end here as false.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
