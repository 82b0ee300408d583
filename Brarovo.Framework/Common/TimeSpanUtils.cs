using System;

namespace Brarovo.Framework.Common
{
    public static class TimeSpanUtils
    {
        /// <summary>The longer of the two spans.</summary>
        public static TimeSpan Max(TimeSpan first, TimeSpan second) => first >= second ? first : second;

        /// <summary>The shorter of the two spans.</summary>
        public static TimeSpan Min(TimeSpan first, TimeSpan second) => first <= second ? first : second;
    }
}
