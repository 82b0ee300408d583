using System;

namespace Brarovo.Common
{
    public static class DateTimeHelper
    {
        /// <summary>The date with its time of day cut off (midnight of the same day, same Kind).</summary>
        public static DateTime TruncateTime(this DateTime dateTime) => dateTime.Date;
    }
}
