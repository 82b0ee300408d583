/*
 * Supplies the localized label for a DetailSumType value in WPF bindings. The interface Convert
 * filters out null and unset input, and a private static overload with the same name maps the
 * eight listed sum types to strings from UserPersonalPageLocalResources.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    ///     Represents a value converter tha convert DetailSumType into name.
    /// </summary>
    [ValueConversion(typeof(DetailSumType), typeof(string))]
    public sealed class DetailSumToStringConverter : IValueConverter
    {
        #region Methods of formatters

        /// <summary>
        ///     Gets name for different write off modes.
        /// </summary>
        /// <param name="key">
        ///     Enum memeber that determines current name for converting.
        /// </param>
        /// <returns>
        ///     Name of kind of detail type.
        /// </returns>
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException">
        ///     DetailSumType.{0} has no converter option.
        /// </exception>
        private static string Convert(DetailSumType key)
        {
            // Labels are read from the resource class, so the culture argument of the binding
            // plays no part in the text returned.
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
                    // Any other value, such as a number outside the named members, throws instead
                    // of producing a blank label.
                    throw new InvalidEnumArgumentException(String.Format("DetailSumType.{0} has no converter option.", key));
            }
        }

        #endregion

        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and DependencyProperty.UnsetValue both return UnsetValue, so the binding falls
            // back to its FallbackValue or default. Any other value is unboxed to DetailSumType
            // and passed to the static overload, which overload resolution picks because of its
            // DetailSumType parameter.
            return value == null || Equals(value, DependencyProperty.UnsetValue)
            ? DependencyProperty.UnsetValue
            : Convert((DetailSumType) value);
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Labels cannot be turned back into sum types, so a two-way binding would throw when
            // it pushes a value back.
            throw new NotSupportedException();
        }
        #endregion
    }
}
