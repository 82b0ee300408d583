/*
 * Looks up the panel border thickness for a kitchen product status. The string parameter names the
 * panel, and "BorderThickness" ends the key.
 */
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(MvcFramework.ModelInterfaces.Kitchen.KitchenProductStatus), typeof(Thickness), ParameterType = typeof(KitchenPanelResource))]
    internal sealed class KitchenProductStatusToPanelBorderThicknessConverter : KitchenProductStatusConverterBase<string>
    {
        protected override string PropertyName => "BorderThickness";
    }
}
