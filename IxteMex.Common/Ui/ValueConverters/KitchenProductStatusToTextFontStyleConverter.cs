/*
 * Looks up the font style for a kitchen product status. The string parameter names the text
 * element, and "FontStyle" ends the key.
 */
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(MvcFramework.ModelInterfaces.Kitchen.KitchenProductStatus), typeof(FontStyle), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToTextFontStyleConverter : KitchenProductStatusConverterBase<string>
    {
        protected override string PropertyName => "FontStyle";
    }
}
