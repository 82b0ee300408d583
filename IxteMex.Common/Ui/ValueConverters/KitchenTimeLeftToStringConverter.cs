using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.CashServer.Services;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер времени, оставшегося до выдачи блюда в зале.<br/>
    /// Умеет конвертировать:
    /// <ul>
    /// <li>время до выдачи,</li>
    /// <li>время до начала приготовления,</li>
    /// <li>просроченное время.</li>
    /// </ul>
    /// </summary>
    [ValueConversion(typeof(TimeSpan), typeof(string))]
    public sealed class KitchenTimeLeftToStringConverter : IValueConverter
    {
        /// <summary>
        /// Values below zero mean overdue time: the sign is printed once, as a true minus, and the
        /// absolute value is formatted, so −90 s shows with a minus before the 1:30 form.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var ts = (TimeSpan)value;
            return (ts < TimeSpan.Zero ? "−" : String.Empty) + FormatPositiveTime(ts.Duration());
        }

        private static string FormatPositiveTime(TimeSpan timeSpan) {
            // Для совместимости со старой версией отображения времени обратного отсчета
            if (ServiceFactory.Instance.Config.CashServerConfig.KdsTimeRemainingLegacyView) {
                // In the older view anything over 60 minutes collapses to one fixed text, and
                // below that the whole minutes go into the minute slot, e.g. 59 min 30 s gives 59
                // and 30.
                if (timeSpan.TotalMinutes > 60.0) return KitchenDisplayLocalResources.TimeLeftMoreThanHour;
                return String.Format(KitchenDisplayLocalResources.TimeLeftToServeFormat, (int)timeSpan.TotalMinutes, timeSpan.Seconds);
            }

            // Beyond 24 hours a fixed text is shown, so the hour slot of the full format never has
            // to hold whole days.
            if (timeSpan.TotalHours > 24) return KitchenDisplayLocalResources.TimeLeftMoreThan24Hours;
            // Если до выдачи меньше часа, отображаем отсчет только в минутах и секундах
            return timeSpan.TotalMinutes < 60 ?
                String.Format(KitchenDisplayLocalResources.TimeLeftToServeFormat, timeSpan.Minutes, timeSpan.Seconds) :
                String.Format(KitchenDisplayLocalResources.TimeLeftToServeFullFormat, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
}
