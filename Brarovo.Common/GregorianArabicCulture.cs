using System.Globalization;
using System.Linq;

namespace Brarovo.Common
{
    /// <summary>
    /// The Arabic (Saudi Arabia) culture with the Gregorian calendar in place of its default
    /// Hijri one, so dates read and print as everywhere else in the application.
    /// </summary>
    public sealed class GregorianArabicCulture : CultureInfo
    {
        public GregorianArabicCulture()
            : base("ar-SA", false)
        {
            DateTimeFormat.Calendar = OptionalCalendars.OfType<GregorianCalendar>().FirstOrDefault() ?? new GregorianCalendar();
        }
    }
}
