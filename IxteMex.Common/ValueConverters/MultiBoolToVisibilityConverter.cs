using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Представляет конвертер, логически объединяющий конвертируемые значения по правилу «И» и создающий на их основе свойство видимости.
    /// <para/>
    /// Если передан параметр <see cref="ValueConverterHelper.TrueIsVisible"/>, то видимостью считается <see cref="Visibility.Visible"/>.
    /// </summary>
    [ValueConversion(typeof(bool[]), typeof(Visibility))]
    public sealed class MultiBoolToVisibilityConverter : IMultiValueConverter
    {
        #region IMultiValueConverter members

        /// <summary>
        /// Конвертирует набор значений из типа <see cref="bool"/> в тип значения <see cref="Visibility"/>.
        /// Возвращаемые значения указывают, доступен ли исходному свойству отображается.
        /// </summary>
        /// <param name="values">Массив <see cref="bool"/>, составленный из исходных значений.</param>
        /// <param name="targetType">Тип свойства целевой привязки.</param>
        /// <param name="parameter">Параметр преобразователя в виде ключевого слова.
        /// Если этот параметр равен <see cref="ValueConverterHelper.TrueIsVisible"/>, <see cref="Visibility.Visible"/> используется для значения true, 
        /// в противном случае <see cref="Visibility.Collapsed"/> используется для значения true.</param>
        /// <param name="culture">Информация о языке и региональных параметрах, которые конвертер может использовать для создания пользовательских программ.</param>
        /// <returns>
        /// Ссылка на одно из значений перечисления <see cref="Visibility"/> .
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Nothing is decided until every binding has resolved. Otherwise the bool casts below
            // would throw on UnsetValue.
            if (values.Contains(DependencyProperty.UnsetValue)) return DependencyProperty.UnsetValue;
            // With the TrueIsVisible parameter, the element is visible only when all values are
            // true. Without it, the element is collapsed only when all values are true. For
            // example, {true, false} is Collapsed with the parameter and Visible without it. Every
            // value must be a bool, or the cast throws. An empty array counts as all true.
            if (ValueConverterHelper.TrueIsVisible(parameter))
                return values.All(v => (bool)v) ? Visibility.Visible : Visibility.Collapsed;

            return values.All(v => (bool)v) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Данный метод преобразования не поддерживается.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
