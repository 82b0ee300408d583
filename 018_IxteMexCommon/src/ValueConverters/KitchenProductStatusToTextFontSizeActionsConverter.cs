using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="KitchenProductStatus"/> в размер шрифта текста в разделе действий с позициями.
    /// <para>Размер шрифта текста в зоне действий в 1.15 раза отличается от размера шрифта текста.</para>
    /// </summary>
    [ValueConversion(typeof(KitchenProductStatus), typeof(double), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToTextFontSizeActionsConverter : KitchenProductStatusConverterBase<KitchenTextResource>
    {
        /// <summary>
        /// The base FontSize resource is scaled by 1.15. For example, 20 becomes 23 before
        /// GetHeight is applied.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Going through an invariant string keeps the decimal separator independent of the
            // current culture when parsing.
            var fontSize = ToInvariantString(base.Convert(value, targetType, parameter, culture));
            double fontScaleFactor = 1.15;
            return Common.MVCFramework.View.GetHeight(double.Parse(fontSize, CultureInfo.InvariantCulture) * fontScaleFactor);
        }

        protected override string PropertyName { get { return "FontSize"; } }

        /// <summary>
        /// Конвертация объектов в строку с учетом формата инвариантной культуры.
        /// <para>
        /// Код проверки возможности преобразования, приведения в формат инвариантной культуры и возврата обычной строки, если объект не поддерживает необходимый метод.
        /// </para>
        /// </summary>
        private static string ToInvariantString(object obj)
        {
            // Any resource object is converted to an invariant string. A null resource throws at
            // obj.ToString().
            var convertible = obj as IConvertible;
            if (convertible == null)
            {
                var formattable = obj as IFormattable;
                return formattable == null ? obj.ToString() : formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return convertible.ToString(CultureInfo.InvariantCulture);
        }
    }
}
