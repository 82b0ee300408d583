/*
 * Looks up the text decoration for a kitchen product status. The string parameter names the text
 * element, and "TextDecoration" ends the key.
 */
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(MvcFramework.ModelInterfaces.Kitchen.KitchenProductStatus), typeof(TextDecorationCollection), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToTextDecorationConverter : KitchenProductStatusConverterBase<string>
    {
        protected override string PropertyName => "TextDecoration";
    }
}
