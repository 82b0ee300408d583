/*
 * Produces an enlarged font size for action text. The base class returns the cached FontSize
 * resource for the status and the string parameter. That result is read as an invariant number,
 * multiplied by ScaleFactor and passed to View.GetHeight.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(MvcFramework.ModelInterfaces.Kitchen.KitchenProductStatus), typeof(double), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToTextFontSizeActionsConverter : KitchenProductStatusConverterBase<string>
    {
        /// <summary>
        /// Example: a resource size of 20 becomes about 23.
        /// </summary>
        private const double ScaleFactor = 1.15;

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
            // NumberStyles.Any with the invariant culture accepts text such as "18" or "18.5",
            // whatever the UI culture is.
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out var h))
            {
                return View.GetHeight(h * ScaleFactor); //В Actions текст немного больше.
            }

            // A resource whose text is not a number is logged and yields UnsetValue.
            Log.Warn($"Failed to parse font size: '{s}'");
            return DependencyProperty.UnsetValue;
        }

        protected override string PropertyName => "FontSize";
    }
}
