/*
 * Picks the grammatically fitting form of a word for an int count in WPF bindings. The converter
 * parameter supplies the forms either as one string, passed straight to
 * LanguageUtils.SelectWordFormAccordingToCount, or as a list of strings. The private Convert
 * brings that list to exactly three forms before calling the three-form overload. A missing or
 * malformed parameter throws rather than returning UnsetValue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Common.ValueConverters
{
	[ValueConversion(typeof(int), typeof(string))]
	internal sealed class CountToWordPluralFormConverter : System.Windows.Data.IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null || value == DependencyProperty.UnsetValue)
				return DependencyProperty.UnsetValue;

			if (parameter == null)
				throw new ArgumentNullException("parameter");

			int count = (int) value;

			if (parameter is string)
				return LanguageUtils.SelectWordFormAccordingToCount(count, (string)parameter);

			if (!(parameter is IList<string>))
				throw new ArgumentException("Parameter must be of type 'string' or 'IList<string>'.", "parameter");

			IList<string> wordPluralForms = (IList<string>) parameter;
			if (wordPluralForms.Count == 0)
				throw new ArgumentException("Parameter contains no word forms", "parameter");

			return Convert(count, wordPluralForms);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion

		/// <summary>
		/// A one-item list ["x"] becomes ["x","x","x"], and ["a","b"] becomes ["a","b","b"].
		/// Padding works on a copy, so the caller's list is unchanged, and Last() always finds an
		/// item because empty lists were rejected earlier. Longer lists use only their first three
		/// entries.
		/// </summary>
		private static string Convert(int count, IList<string> wordPluralForms)
		{
			// extend the list to contain 3 items, if needed
			if (wordPluralForms.Count < 3)
			{
				wordPluralForms = new List<string>(wordPluralForms);
				string lastItem = wordPluralForms.Last();
				while (wordPluralForms.Count < 3)
				{
					wordPluralForms.Add(lastItem);
				}
			}
			// take first 3 items, since less than 3 items are not supported
			return LanguageUtils.SelectWordFormAccordingToCount(count, wordPluralForms[0], wordPluralForms[1], wordPluralForms[2]);
		}
	}
}
