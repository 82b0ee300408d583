/*
 * Returns the label for a course number in WPF bindings. The bound value must be a Dictionary<int,
 * string> of custom names, and the converter parameter is the boxed course number. A custom name
 * wins; without one, course 0 shows the localized VIP label and any other number shows its digits,
 * so 3 with no entry gives "3".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(string), typeof(string))]
    internal sealed class CourseCustomNamesToNameOrNumberConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var customNamesDictionary = value as Dictionary<int, string>;

            if (customNamesDictionary == null)
                throw new ArgumentException(@"Value must be of type 'Dictionary<int, string>'.", "value");

            int courseNum = (int) parameter;

            string customName;
            
            if (customNamesDictionary.TryGetValue(courseNum, out customName))
                return customName;

            if (courseNum == 0)
                return OrderScreenLocalResources.CourseVip;

            return courseNum.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
