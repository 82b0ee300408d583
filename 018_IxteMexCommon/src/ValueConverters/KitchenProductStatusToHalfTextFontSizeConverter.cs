using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="KitchenProductStatus"/> в размер шрифта полустрочного текста.
    /// <para>Размер шрифта полустрочных текстов составляет 0.7 от размера шрифта строчных текстов.</para>
    /// </summary>
    [ValueConversion(typeof(KitchenProductStatus), typeof(double), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToHalfTextFontSizeConverter : KitchenProductStatusConverterBase<KitchenTextResource>
    {
        /// <summary>
        /// The stored font size is scaled by 0.7 before View.GetHeight is applied. For example, a
        /// resource value of 20 gives GetHeight(14).
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The resource is turned into an invariant string before parsing, so "12.5" parses the
            // same under any UI culture. A value that is not numeric throws a FormatException.
            return Common.MVCFramework.View.GetHeight(double.Parse(ToInvariantString(base.Convert(value, targetType, parameter, culture)), CultureInfo.InvariantCulture) * 0.7);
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
            // IConvertible is tried first, then IFormattable, then plain ToString(). A null
            // resource reaches obj.ToString() and throws.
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
