/*
 * Builds the display name for a dish course in a multi-binding that supplies the course number and
 * a dictionary of named courses. A hidden first course shows as an empty string and a named course
 * returns its name. Otherwise the number is formatted, with course 0 shown as the VIP course.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class DishCourseNumberToCourseNameConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns UnsetValue when the count is not two or an element has the wrong type, which
            // includes unset binding values.
            if (values.Length != 2 || !(values[0] is int) || !(values[1] is Dictionary<int, string>))
            {
                return DependencyProperty.UnsetValue;
            }

            var courseNumber = (int)values[0];
            var courses = (Dictionary<int, string>)values[1];
            // The parameter is cast without a check, so it must be a boxed bool; null or a string
            // throws here.
            var isFirstCourseHidden = (bool)parameter;

            // This test runs before the lookup, so course 1 stays blank even when the dictionary
            // names it.
            if (courseNumber == 1 && isFirstCourseHidden)
            {
                return string.Empty;
            }
            
            string courseName;

            if (courses.TryGetValue(courseNumber, out courseName))
            {
                return courseName;
            }
            // For example, course 3 with no entry becomes CourseFormat filled with 3, while course
            // 0 with no entry falls through to the VIP label.
            if (courseNumber != 0)
            {
                return string.Format(OrderScreenLocalResources.CourseFormat, courseNumber);
            }
            return OrderScreenLocalResources.CourseVip;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
