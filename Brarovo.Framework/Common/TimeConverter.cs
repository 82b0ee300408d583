using System;
using Brarovo.Framework.Localization;
using Humanizer;
using Humanizer.Localisation;

namespace Brarovo.Framework.Common
{
    public static class TimeConverter
    {
        /// <summary>
        /// A length of time in words for a message ("1 hour, 5 minutes"), from days down to minutes, or
        /// down to seconds with <paramref name="withSeconds"/>; parts that are zero are left out, and a
        /// time in the past is told by its length. Humanizer's wording in the culture the texts are
        /// shown in.
        /// </summary>
        public static string TimeSpanFormat(this TimeSpan timeSpan, bool withSeconds = false) =>
            timeSpan.Duration().Humanize(4, Localizer.Culture, TimeUnit.Day, withSeconds ? TimeUnit.Second : TimeUnit.Minute);
    }
}
