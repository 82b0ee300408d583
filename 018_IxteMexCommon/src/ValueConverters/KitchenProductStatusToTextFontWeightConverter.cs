/*
 * Resolves a kitchen product status to a font weight by handing the FontWeight suffix to the
 * generic base, which takes the text group from ConverterParameter.
 */
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="KitchenProductStatus"/> в <see cref="FontWeight"/> текста.
    /// </summary>
    [ValueConversion(typeof(KitchenProductStatus), typeof(FontWeight), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToTextFontWeightConverter : KitchenProductStatusConverterBase<KitchenTextResource>
    {
        /// <summary>
        /// The ConverterParameter must be a KitchenTextResource value, because the base casts it to
        /// that type and any other type throws.
        /// </summary>
        protected override string PropertyName { get { return "FontWeight"; } }
    }
}
