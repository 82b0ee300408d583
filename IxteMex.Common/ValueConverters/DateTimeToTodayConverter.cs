using System;
using System.Globalization;
using System.Windows;
using Brarovo.Framework.Wpf.Converters;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
	/// <summary>
	/// Конвертер для DateTime типа в строку с локализованным представлением сегодняшнего дня.
	/// </summary>
	internal sealed class DateTimeToTodayConverter : System.Windows.Data.IValueConverter
	{
		/// <summary>
		/// Конвертация DateTime в строку.
		/// </summary>
		/// <param name="value">Врасчетный день</param>
		/// <param name="targetType">Тип значения</param>
		/// <param name="parameter">Параметр конвертера (формат отличный от дефолтного)</param>
		/// <param name="culture">Локализация</param>
		/// <returns>Текстовая строка представляющая календарный день.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only UnsetValue is passed through; a null or non-DateTime value fails at the cast.
			if (Equals(value, DependencyProperty.UnsetValue))
				return DependencyProperty.UnsetValue;

			var date = (DateTime)value;
			// The comparison uses the machine's local clock, so the label changes at local
			// midnight.
			var today = DateTime.Now.Date;
			var tomorrow = today.AddDays(1);
			var formatString = parameter as string;
			// Only today and tomorrow get localized words, optionally wrapped by the parameter
			// format, e.g. "{0}, 12:00" gives "Today, 12:00".
			if (date.Date == today)
				return GetFormatted(formatString, CommonUILocalResources.Today);
			if (date.Date == tomorrow)
				return GetFormatted(formatString, CommonUILocalResources.Tomorrow);
			// Every other date uses the long date pattern and ignores the parameter format.
			return date.ToString("D");
		}

		/// <summary>
		/// Пользовательский формат строки.
		/// </summary>
		/// <param name="format">Формат строки</param>
		/// <param name="text">Текст</param>
		private static string GetFormatted(string format, string text)
		{
			return format == null ? text : string.Format(format, text);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
