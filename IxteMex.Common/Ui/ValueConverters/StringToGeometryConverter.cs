/*
 * Parses a bound string of WPF path markup into a Geometry for display. Markup that cannot be
 * parsed is logged as a warning and yields UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using log4net;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертирует строку в отображаемую геометрию.
    /// </summary>
    [ValueConversion(typeof(string), typeof(Geometry))]
    internal class StringToGeometryConverter : IValueConverter
    {
        /// <summary>
        /// A single logger, shared by all instances.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger<StringToGeometryConverter>();

        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var iconGeometryString = value as string;
            // Any non-null ConverterParameter also yields UnsetValue, so the converter only
            // produces geometry when no parameter is set.
            if (iconGeometryString == null || parameter != null)
                return DependencyProperty.UnsetValue;

            try
            {
                // Geometry.Parse reads the path mini-language, e.g. "M 0,0 L 10,10" gives one line
                // segment.
                return Geometry.Parse(iconGeometryString);
            }
            catch (FormatException ex)
            {
                // Only FormatException is handled here; other exceptions from parsing propagate.
                // The warning includes the text that failed to parse.
                Log.Warn("Unable to parse iconGeometry “" + iconGeometryString + "”: " + ex.Message);
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
