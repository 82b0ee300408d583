/*
 * Extracts one decimal digit of a bound integer. The converter parameter is the digit's position,
 * counted from zero at the units digit.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Common.Ui.ValueConverters
{
	[ValueConversion(typeof (Int32), typeof (Int32))]
	internal sealed class IntegerToDigitConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (parameter == null)
			{
				throw new ArgumentNullException();
			}
            // The parameter goes through Convert.ToInt32, so a XAML string such as "2" is
            // accepted.
            var power = System.Convert.ToInt32(parameter);
			if (power < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(parameter));
			}

            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }

			// Example: 4735 with parameter 2 is divided twice to 47 and returns 7. A negative
			// value yields a negative digit because division truncates, so -47 with parameter 0
			// gives -7.
			var result = (Int32)value;
			for (var i = 1; i <= power; i++)
			{
				result /= 10;
			}
			return result % 10;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
