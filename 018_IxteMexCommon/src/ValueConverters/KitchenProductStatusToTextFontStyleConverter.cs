/*
 * Resolves a kitchen product status to a font style by handing the FontStyle suffix to the generic
 * base, which takes the text group from ConverterParameter.
 */
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="KitchenProductStatus"/> в <see cref="FontStyle"/> текста.
    /// </summary>
    [ValueConversion(typeof(KitchenProductStatus), typeof(FontStyle), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToTextFontStyleConverter : KitchenProductStatusConverterBase<KitchenTextResource>
    {
        /// <summary>
        /// The ConverterParameter must be a KitchenTextResource value, because the base casts it to
        /// that type and any other type throws.
        /// </summary>
        protected override string PropertyName { get { return "FontStyle"; } }
    }
}
