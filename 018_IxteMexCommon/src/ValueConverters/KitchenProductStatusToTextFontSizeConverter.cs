using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Конвертирует <see cref="KitchenProductStatus"/> в размер шрифта текста.
    /// </summary>
    [ValueConversion(typeof(KitchenProductStatus), typeof(double), ParameterType = typeof(KitchenTextResource))]
    internal sealed class KitchenProductStatusToTextFontSizeConverter : KitchenProductStatusConverterBase<KitchenTextResource>
    {
        /// <summary>
        /// The FontSize resource is used unscaled and passed only through View.GetHeight.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The resource is parsed with the invariant culture, so values like "14.5" must use a
            // dot as the decimal separator.
            return Common.MVCFramework.View.GetHeight(double.Parse(ToInvariantString(base.Convert(value, targetType, parameter, culture)), CultureInfo.InvariantCulture));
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
            // IConvertible is preferred over IFormattable, and plain ToString() is the fallback. A
            // null resource throws.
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
