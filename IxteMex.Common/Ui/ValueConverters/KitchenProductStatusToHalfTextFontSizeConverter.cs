/*
 * Produces a font size at 70 percent of the status-specific size. The base class returns the
 * cached FontSize resource for the status and the string parameter. That result is read as an
 * invariant number, scaled and passed to View.GetHeight.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(MvcFramework.ModelInterfaces.Kitchen.KitchenProductStatus), typeof(double), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToHalfTextFontSizeConverter : KitchenProductStatusConverterBase<string>
    {
        public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            var result = base.Convert(value, targetType, parameter, culture);

            // A non-status value or a non-string parameter makes the base return UnsetValue. That
            // case is logged here and UnsetValue is passed on.
            if (result == null || result == DependencyProperty.UnsetValue)
            {
                Log.Warn($"Cannot convert value {value} of type {value?.GetType()}");
                return DependencyProperty.UnsetValue;
            }

            var s = ToInvariantString(result);
            // Example: a resource of "20" scales to roughly 14 before View.GetHeight.
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out var h))
            {
                return View.GetHeight(h * 0.7);
            }

            // A resource whose text is not a number is logged and yields UnsetValue.
            Log.Warn($"Failed to parse font size: '{s}'");
            return DependencyProperty.UnsetValue;
        }

        protected override string PropertyName => "FontSize";
    }
}
