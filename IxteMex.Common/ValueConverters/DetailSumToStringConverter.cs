/*
 * Turns a personal-page detail sum type into its localized label. The private static Convert holds
 * one case for each of the eight sum types and throws for any other value. The public binding
 * Convert returns UnsetValue for null or UnsetValue input. Otherwise it unboxes the value and
 * calls the static overload.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.PersonalInformation;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(DetailSumType), typeof(string))]   
    public sealed class DetailSumToStringConverter : IValueConverter
    {
        /// <summary>
        /// Private, unlike the static Convert of the delivery and EGAIS string converters, so this
        /// lookup is reached only through the binding method.
        /// </summary>
        private static string Convert(DetailSumType key)
        {
            switch (key)
            {
                case DetailSumType.IncentiveSum:
                    return UserPersonalPageLocalResources.IncentiveSumLabel;
                case DetailSumType.HourlyPaySum:
                    return UserPersonalPageLocalResources.HourlyPaySumLabel;
                case DetailSumType.PenaltySum:
                    return UserPersonalPageLocalResources.PenaltySumLabel;
                case DetailSumType.BonusSum:
                    return UserPersonalPageLocalResources.BonusSumLabel;
                case DetailSumType.DeductionsSum:
                    return UserPersonalPageLocalResources.DeductionsSumLabel;
                case DetailSumType.AddictionsSum:
                    return UserPersonalPageLocalResources.AddictionsSumLabel;
                case DetailSumType.CashSum:
                    return UserPersonalPageLocalResources.CashSumLabel;
                case DetailSumType.PersonalTotalSum:
                    return UserPersonalPageLocalResources.PersonalTotalSumLabel;
                default:
                    // Values outside the enum, such as an integer cast to DetailSumType, end here
                    // with the value in the message.
                    throw new InvalidEnumArgumentException(string.Format("DetailSumType.{0} has no converter option.", key));
            }
        }

        /// <summary>
        /// Overload resolution picks the one-argument static method for the call below, since this
        /// method takes four arguments.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both guards run before the cast, so null never reaches the unboxing.
            return value == null || object.Equals(value, DependencyProperty.UnsetValue)
                       ? DependencyProperty.UnsetValue
                       : Convert((DetailSumType) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
