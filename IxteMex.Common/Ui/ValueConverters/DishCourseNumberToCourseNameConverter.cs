/*
 * Builds the display name of a dish course from a course number and a dictionary of custom course
 * names supplied by a multi-binding.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters {
	internal sealed class DishCourseNumberToCourseNameConverter : IMultiValueConverter {
		#region IMultiValueConverter members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
			// Exactly two values are required, an int and a Dictionary<int, string>; anything else
			// yields UnsetValue.
			if (values.Length != 2 || !(values[0] is int) || !(values[1] is Dictionary<int, string>)) {
				return DependencyProperty.UnsetValue;
			}

			var courseNumber = (int)values[0];
			var valuesNames = (Dictionary<int, string>)values[1];
			// ConverterParameter must be a boxed bool; a missing parameter makes this cast throw.
			var hideFirstCourse = (bool)parameter;

			if (courseNumber == 1 && hideFirstCourse) {
				return string.Empty;
			}

			string courseName;
			// Custom names win over the built-in texts. Otherwise 0 gives the VIP text and, for
			// example, 3 is formatted into CourseFormat.
			if (valuesNames.TryGetValue(courseNumber, out courseName)) {
				return courseName;
			}

			return courseNumber == 0
				? OrderScreenLocalResources.CourseVip
					: string.Format(OrderScreenLocalResources.CourseFormat, courseNumber);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

		#endregion
	}
}
