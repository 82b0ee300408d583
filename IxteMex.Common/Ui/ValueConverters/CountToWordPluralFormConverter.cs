using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using JetBrains.Annotations;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Одноиенный конвертер используется для конвертации количества элементов в строку,
    /// которая содержит количество и слово, обозначающее единицу измерения с множественным числом.
    /// Количество и единица измерения разделяются пробелом.
    /// </summary>
    [UsedImplicitly]
    [ValueConversion(typeof(Int32), typeof(String))]
    internal sealed class CountToWordPluralFormConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        /// <summary>
        /// Converts a count value to plural form of word according to count of items.
        /// If the source item count > 0, then the word plural form will be returned.
        /// If the source item count = 0, then an empty string will be returned, otherwise the binding property will be cleaned.
        /// </summary>
        /// <param name="value">The non-negative integer value to produce a plural form of word.</param>
        /// <param name="targetType">Not used.</param>
        /// <param name="parameter">
        /// The word plural forms that separated by semicolons in a following format:
        /// "one item; more than one but less than five items; five or more items".
        /// Second form may be omitted. In this case, the last form will be used for all values &gt; 1.
        /// For Latin languages, you can use default forms in the following format: "item"
        /// </param>
        /// <param name="culture">Not used.</param>
        /// <returns>
        /// The plural form of the word according to the number of items.
        /// If the source item count = 0, then an empty string will be returned.
        /// If source value = <see cref="DependencyProperty.UnsetValue"/>, then the binding property will be cleaned.
        /// </returns>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Checked before the parameter, so an unset or null source clears the target even when
            // no word forms were supplied.
            if ((value == null) || Equals(value, DependencyProperty.UnsetValue))
                return DependencyProperty.UnsetValue;
            if (parameter == null)
                throw new ArgumentNullException("parameter");

            // Unboxing requires a boxed Int32 exactly; a long, short or decimal source throws
            // InvalidCastException here.
            Int32 count = (Int32) value;
            var parameters = parameter as String;
            // A string parameter is handed whole to LanguageUtils, which does its own splitting on
            // semicolons; the list checks below apply only to non-string parameters.
            if (parameters != null)
                return LanguageUtils.SelectWordFormAccordingToCount(count, parameters);

            // Any IList<String> is accepted, so a string array declared in XAML works as well as a
            // List.
            IList<String> parameterList = parameter as IList<String>;
            if (parameterList == null)
                throw new ArgumentException("Parameter must be of type 'string' or 'IList<string>'.", "parameter");
            // An empty list would leave Last() with nothing to pad from, so it is rejected before
            // Convert is reached.
            if (parameterList.Count == 0)
                throw new ArgumentException("Parameter contains no word forms", "parameter");

            return Convert(count, parameterList);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Converts a count value to plural form of word according to count of items.
        /// If the source item count > 0, then the word plural form will be returned.
        /// If the source item count = 0, then an empty string will be returned.
        /// </summary>
        /// <param name="count">The non-negative integer value to produce a plural form of word.</param>
        /// <param name="wordPluralForms">The word plural forms in a following format: { "one item", "more than one but less than five items", "five or more items" }.</param>
        /// <returns>The plural form of the word according to the number of items. If the source item count = 0, then an empty string will be returned.</returns>
        private static String Convert(Int32 count, IList<String> wordPluralForms)
        {
            // SelectWordFormAccordingToCount needs exactly three forms. With one or two, the last
            // one given fills the missing slots: { "item", "items" } becomes { "item", "items",
            // "items" }.
            if (wordPluralForms.Count < 3)
            {
                // Second form may be omitted. In this case use last form for all values > 1
                wordPluralForms = new List<String>(wordPluralForms);
                var last = wordPluralForms.Last();
                while (wordPluralForms.Count < 3)
                    wordPluralForms.Add(last);
            }

            return LanguageUtils.SelectWordFormAccordingToCount(count, wordPluralForms[0], wordPluralForms[1],
                wordPluralForms[2]);
        }

        #endregion
        
        #region Implementation of IValueConverter

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture">Not used.</param>
        /// <returns>Not supported.</returns>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
