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
            var gregorian = OptionalCalendars.OfType<GregorianCalendar>().FirstOrDefault();
            if (gregorian != null)
            {
                DateTimeFormat.Calendar = gregorian;
            }
            else
            {
                // A runtime whose ar-SA data offers the Hijri calendar only (Mono) gets the
                // Gregorian Arabic date format of ar-AE.
                DateTimeFormat = (DateTimeFormatInfo)GetCultureInfo("ar-AE").DateTimeFormat.Clone();
            }
        }
    }
}
