/*
 * Resolves a kitchen product status to the panel background value by handing the BackgroundColor
 * suffix to the generic base, which takes the panel group from the binding's ConverterParameter.
 */
using System.Windows.Data;
using System.Windows.Media;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="KitchenProductStatus"/> в <see cref="Brush"/> фона элемента панели.
    /// </summary>
    [ValueConversion(typeof(KitchenProductStatus), typeof(Brush), ParameterType = typeof(KitchenPanelResource))]
    internal sealed class KitchenProductStatusToPanelBackgroundBrushConverter : KitchenProductStatusConverterBase<KitchenPanelResource>
    {
        /// <summary>
        /// The ConverterParameter must be a KitchenPanelResource value, because the base casts it
        /// to that type and any other type throws.
        /// </summary>
        protected override string PropertyName { get { return "BackgroundColor"; } }
    }
}
