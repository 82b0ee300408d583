/*
 * Resolves a kitchen product status to a text decoration by handing the TextDecoration suffix to
 * the generic base, which takes the text group from the binding's ConverterParameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="KitchenProductStatus"/> в <see cref="TextDecoration"/> текста.
    /// </summary>
    [ValueConversion(typeof(KitchenProductStatus), typeof(TextDecorationCollection), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToTextDecorationConverter : KitchenProductStatusConverterBase<KitchenTextResource>
    {
        /// <summary>
        /// The ConverterParameter must be a KitchenTextResource value, because the base casts it to
        /// that type and a panel group or any other type throws.
        /// </summary>
        protected override string PropertyName { get { return "TextDecoration"; } }
    }
}
