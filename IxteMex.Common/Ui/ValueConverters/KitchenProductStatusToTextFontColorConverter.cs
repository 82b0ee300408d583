/*
 * Looks up the text colour for a kitchen product status. The string parameter names the text
 * element, and "FontColor" ends the key.
 */
using System.Windows.Data;

using System.Windows.Media;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(MvcFramework.ModelInterfaces.Kitchen.KitchenProductStatus), typeof(Brush), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToTextFontColorConverter : KitchenProductStatusConverterBase<string>
    {
        protected override string PropertyName => "FontColor";
    }
}
