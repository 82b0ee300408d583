/*
 * Resolves a kitchen product status to the panel border thickness by handing the BorderThickness
 * suffix to the generic base, which takes the panel group from ConverterParameter.
 */
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="KitchenProductStatus"/> в <see cref="Thickness"/> рамки элемента панели.
    /// </summary>
    [ValueConversion(typeof(KitchenProductStatus), typeof(Thickness), ParameterType = typeof(KitchenPanelResource))]
    internal sealed class KitchenProductStatusToPanelBorderThicknessConverter : KitchenProductStatusConverterBase<KitchenPanelResource>
    {
        /// <summary>
        /// The ConverterParameter must be a KitchenPanelResource value, because the base casts it
        /// to that type and any other type throws.
        /// </summary>
        protected override string PropertyName { get { return "BorderThickness"; } }
    }
}
