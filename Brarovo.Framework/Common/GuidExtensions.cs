using System;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Helpers for ids.
    /// </summary>
    public static class GuidExtensions
    {
        /// <summary>
        /// True for <see cref="Guid.Empty"/>, the id of nothing (an id that was never set).
        /// </summary>
        public static bool IsEmpty(this Guid id)
        {
            return id == Guid.Empty;
        }
    }
}
