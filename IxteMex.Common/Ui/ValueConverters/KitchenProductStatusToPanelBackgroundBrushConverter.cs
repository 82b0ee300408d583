/*
 * Looks up the panel background brush for a kitchen product status. The string parameter names the
 * panel, and "BackgroundColor" ends the key.
 */
using System.Windows.Data;

using System.Windows.Media;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(MvcFramework.ModelInterfaces.Kitchen.KitchenProductStatus), typeof(Brush), ParameterType = typeof(KitchenPanelResource))]
    internal class KitchenProductStatusToPanelBackgroundBrushConverter : KitchenProductStatusConverterBase<string>
    {
        protected override string PropertyName => "BackgroundColor";
    }
}
