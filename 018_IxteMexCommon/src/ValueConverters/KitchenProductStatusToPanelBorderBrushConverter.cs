/*
 * Resolves a kitchen product status to the panel border value by handing the BorderColor suffix to
 * the generic base, which takes the panel group from ConverterParameter.
 */
using System.Windows.Data;
using System.Windows.Media;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="KitchenProductStatus"/> в <see cref="Brush"/> рамки элемента панели.
    /// </summary>
    [ValueConversion(typeof(KitchenProductStatus), typeof(Brush), ParameterType = typeof(KitchenPanelResource))]
    internal sealed class KitchenProductStatusToPanelBorderBrushConverter : KitchenProductStatusConverterBase<KitchenPanelResource>
    {
        /// <summary>
        /// The ConverterParameter must be a KitchenPanelResource value, because the base casts it
        /// to that type and any other type throws.
        /// </summary>
        protected override string PropertyName { get { return "BorderColor"; } }
    }
}
