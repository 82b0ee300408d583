using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ValueConverters
{
    /// <summary>
    /// Turns a guest's personal data status into a warning flag: true unless the personal data
    /// are provided (anonymized or missing data warn). Named by ICustomerModel.PersonalDataStatus.
    /// </summary>
    [ValueConversion(typeof(PersonalDataStatus), typeof(bool))]
    public sealed class PersonalDataStatusToWarnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is PersonalDataStatus))
                return DependencyProperty.UnsetValue;

            return (PersonalDataStatus)value != PersonalDataStatus.Provided;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
