/*
 * Looks up the font weight for a kitchen product status. The string parameter names the text
 * element, and "FontWeight" ends the key.
 */
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(MvcFramework.ModelInterfaces.Kitchen.KitchenProductStatus), typeof(FontWeight), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToTextFontWeightConverter : KitchenProductStatusConverterBase<string>
    {
        protected override string PropertyName => "FontWeight";
    }
}
