/*
 * Describes a date relative to a supplied "today" in a multi-binding. values[0] is the date and
 * values[1] the current date, and both must be DateTime. CommonConverterMethods.GetDateDescription
 * gives a relative description when it has one. Otherwise the date is formatted with the string
 * parameter, or null is returned when there is no parameter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
	/// <summary>
	/// Converts date to "Today" or "Yesterday" if needed; if not - converts to simple date string
	/// </summary>
	internal sealed class DateTodayToDateDescriptionConverter : System.Windows.Data.IMultiValueConverter
	{
		/// <summary>
		/// Passed through to GetDateDescription and has no other effect here.
		/// </summary>
		public bool UseParens { get; set; }

		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || values.Length != 2)
				throw new ArgumentException("Must have two arguments");
			// Checked before the type test, so a binding whose sources are not yet resolved yields
			// UnsetValue instead of an exception.
			if (values.Any(v => v == DependencyProperty.UnsetValue))
				return DependencyProperty.UnsetValue;
			if (!(values[0] is DateTime) || !(values[1] is DateTime))
				throw new ArgumentException("Must have two arguments: DateTime value and DateTime.Now");
			if (parameter != null && !(parameter is string))
				throw new ArgumentException("Parameter must be format string.");

			DateTime date = ((DateTime) values[0]).Date;
			DateTime todayDate = ((DateTime) values[1]).Date;
			string dateDescr = CommonConverterMethods.GetDateDescription(date, todayDate, UseParens);
			if (dateDescr != null)
				return dateDescr;

			if (parameter == null)
				return null;

			return date.ToString((string) parameter, culture);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
