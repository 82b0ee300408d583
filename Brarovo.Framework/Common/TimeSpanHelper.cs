using System;
using Brarovo.Framework.Localization;
using Humanizer;
using Humanizer.Localisation;

namespace Brarovo.Framework.Common
{
    public static class TimeSpanHelper
    {
        /// <summary>The time span rounded to the nearest whole minute (half a minute rounds away from zero).</summary>
        public static TimeSpan RoundToMinutes(this TimeSpan timeSpan) =>
            TimeSpan.FromMinutes(Math.Round(timeSpan.TotalMinutes, MidpointRounding.AwayFromZero));

        /// <summary>
        /// The time span in words for a message, its two largest units down to minutes, in the culture
        /// the texts are shown in (Humanizer's wording: "1 hour, 5 minutes").
        /// </summary>
        public static string ToFriendlyText(this TimeSpan timeSpan) =>
            timeSpan.Humanize(2, Localizer.Culture, minUnit: TimeUnit.Minute);

        /// <summary>The time span with its seconds and smaller parts cut off (10 min 50 s gives 10 min).</summary>
        public static TimeSpan TruncateToMinutes(this TimeSpan timeSpan) =>
            new TimeSpan(timeSpan.Ticks - timeSpan.Ticks % TimeSpan.TicksPerMinute);

        /// <summary>The time span rounded up to a whole minute (10 min 20 s gives 11 min; a whole minute stays).</summary>
        public static TimeSpan CeilToMinutes(this TimeSpan timeSpan)
        {
            var rest = timeSpan.Ticks % TimeSpan.TicksPerMinute;
            return rest > 0 ? new TimeSpan(timeSpan.Ticks - rest + TimeSpan.TicksPerMinute) : new TimeSpan(timeSpan.Ticks - rest);
        }
    }
}
