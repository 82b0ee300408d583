/*
 * Looks up the panel border brush for a kitchen product status. The string parameter names the
 * panel, and "BorderColor" ends the key.
 */
using System.Windows.Data;

using System.Windows.Media;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(MvcFramework.ModelInterfaces.Kitchen.KitchenProductStatus), typeof(Brush), ParameterType = typeof(KitchenPanelResource))]
    internal sealed class KitchenProductStatusToPanelBorderBrushConverter : KitchenProductStatusConverterBase<string>
    {
        protected override string PropertyName => "BorderColor";
    }
}
