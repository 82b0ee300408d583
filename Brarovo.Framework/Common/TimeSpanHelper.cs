using System;

namespace Brarovo.Framework.Common
{
    public static class TimeSpanHelper
    {
        /// <summary>The time span rounded to the nearest whole minute (half a minute rounds away from zero).</summary>
        public static TimeSpan RoundToMinutes(this TimeSpan timeSpan) =>
            TimeSpan.FromMinutes(Math.Round(timeSpan.TotalMinutes, MidpointRounding.AwayFromZero));
    }
}
