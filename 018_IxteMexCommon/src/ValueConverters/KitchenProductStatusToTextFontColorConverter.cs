/*
 * Resolves a kitchen product status to a text font color by handing the FontColor suffix to the
 * generic base, which takes the text group from ConverterParameter.
 */
using System.Windows.Data;
using System.Windows.Media;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="KitchenProductStatus"/> в <see cref="Brush"/> цвета шрифта текста.
    /// </summary>
    [ValueConversion(typeof(KitchenProductStatus), typeof(Brush), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToTextFontColorConverter : KitchenProductStatusConverterBase<KitchenTextResource>
    {
        /// <summary>
        /// The ConverterParameter must be a KitchenTextResource value, because the base casts it to
        /// that type and any other type throws.
        /// </summary>
        protected override string PropertyName { get { return "FontColor"; } }
    }
}
